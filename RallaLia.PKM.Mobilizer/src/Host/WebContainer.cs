using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace RallaLia.PKM.Mobilizer.Host {
    /// <summary>
    /// Utility class for getting data about the WebBrowser container for mobilizer
    /// </summary>
    class WebContainer {
        // Disallow instantiation.
        // Only static class functions are allowed.
        private WebContainer() { }

        /// <summary>
        /// COM interop declaration. Members must stay in vtable order, so do not reorder or insert
        /// methods.
        /// </summary>
        [ComImport, Guid("00000114-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface IOleWindow {
            void GetWindow(
                [Out] out IntPtr phwnd
                );

            void ContextSensitiveHelp(
                [In, MarshalAs(UnmanagedType.Bool)] bool fEnterMode
                );
        }

        /// <summary>
        /// This is the COM service provider, not System.IServiceProvider. Its vtable rule is the
        /// same as for IOleWindow.
        /// </summary>
        [ComImport, Guid("6d5140c1-7436-11ce-8034-00aa006009fa"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IServiceProvider {
            void QueryService(
                [In] ref System.Guid guidService,
                [In] ref System.Guid riid,
                [Out, MarshalAs(UnmanagedType.Interface)] out object ppvObject
                );
        }

        /// <summary>
        /// Returns the IWebBrowser interface of the browser contaner for the mobilizer. May need
        /// to navigate through multiple levels of (Windows Forms) hierarchy, so this might take
        /// a while.
        /// </summary>
        public static IWebBrowser GetTopContainer(Mobilizer mobilizerControl) {
            // The interface is looked up by name, ignoring case. The control must implement an
            // interface named IOleObject.
            System.Type clientSiteInterface = mobilizerControl.GetType().GetInterface("IOleObject", true);
            if (clientSiteInterface == null) return null;

            Guid SID_STopLevelBrowser = new Guid("{4C96BE40-915C-11CF-99D3-00AA004AE837}");
            Guid SID_SHlinkFrame = new Guid("{0002df05-0000-0000-c000-000000000046}");
            Guid guidIServiceProvider = typeof(IServiceProvider).GUID;
            Guid guidIWebBrowser = typeof(IWebBrowser).GUID;

            // create the retval in an object since we need to pass it by ref.
            object oRetVal = null;

            MethodInfo getClientSite = clientSiteInterface.GetMethod("GetClientSite");
            // The client site is null until the control is sited in a container. Each lookup then
            // returns null or IntPtr.Zero.
            object oSite = getClientSite.Invoke(mobilizerControl, null);

            // repeatedly QueryService the interface
            if (oSite != null) {
                IServiceProvider oServProv = oSite as IServiceProvider;

                if (oServProv != null) {
                    object oNextServProv = null;

                    try {
                        // Two hops: first reach the top-level browser's service provider, then ask
                        // it for the web browser.
                        oServProv.QueryService
                            (
                            ref SID_STopLevelBrowser,
                            ref guidIServiceProvider,
                            out oNextServProv
                            );
                    } catch (System.InvalidCastException) {
                        // An InvalidCastException here is treated as "no top-level browser". Other
                        // COM exceptions propagate.
                        oNextServProv = null;
                    }

                    if (oNextServProv != null && oNextServProv is IServiceProvider) {
                        oServProv = oNextServProv as IServiceProvider;

                        oServProv.QueryService
                            (
                            ref SID_SHlinkFrame,
                            ref guidIWebBrowser,
                            out oRetVal
                            );
                    }
                }
            }
            // Null when nothing was found or the object is not an IWebBrowser.
            return oRetVal as IWebBrowser;
        }

        /// <summary>
        /// Returns the IWebBrowser interface for the browser container of the specified mobilizer.
        /// </summary>
        /// <param name="mobilizerControl">mobilizer control hosted in the browser</param>
        public static IWebBrowser GetContainer(Mobilizer mobilizerControl) {
            System.Type clientSiteInterface = mobilizerControl.GetType().GetInterface("IOleObject", true);
            // A control that is no OLE object (as under Mono) has no site, so no browser hosts it.
            if (clientSiteInterface == null) return null;

            Guid SID_SHlinkFrame = new Guid("{0002df05-0000-0000-c000-000000000046}");
            Guid guidIWebBrowser = typeof(IWebBrowser).GUID;

            MethodInfo getClientSite = clientSiteInterface.GetMethod("GetClientSite");
            object oSite = getClientSite.Invoke(mobilizerControl, null);

            object oRetVal = null;

            // repeatedly QueryService the interface
            if (oSite != null) {
                IServiceProvider oServProv = oSite as IServiceProvider;

                if (oServProv != null) {
                    try {
                        // A single hop from the immediate site, unlike GetTopContainer.
                        oServProv.QueryService
                            (
                            ref SID_SHlinkFrame,
                            ref guidIWebBrowser,
                            out oRetVal
                            );
                    } catch (System.InvalidCastException) {
                        oRetVal = null;
                    }
                }
            }
            return oRetVal as IWebBrowser;
        }

        /// <summary>
        /// Returns the window handle of the shell browser hosting the control, or IntPtr.Zero when
        /// the control is not sited or the service returns nothing.
        /// </summary>
        public static IntPtr GetCurrentTabHandle(Mobilizer mobilizerControl) {
            System.Type clientSiteInterface = mobilizerControl.GetType().GetInterface("IOleObject", true);
            if (clientSiteInterface == null) return IntPtr.Zero;

            Guid SID_SShellBrowser = new Guid("{000214E2-0000-0000-C000-000000000046}");
            Guid guidIOleWindow = typeof(IOleWindow).GUID;

            MethodInfo getClientSite = clientSiteInterface.GetMethod("GetClientSite");
            object oSite = getClientSite.Invoke(mobilizerControl, null);

            object oRetVal = null;

            // repeatedly QueryService the interface
            if (oSite != null) {
                IServiceProvider oServProv = oSite as IServiceProvider;

                if (oServProv != null) {
                    oServProv.QueryService
                        (
                        ref SID_SShellBrowser,
                        ref guidIOleWindow,
                        out oRetVal
                        );

                    if (oRetVal != null) {
                        IntPtr retVal;
                        (oRetVal as IOleWindow).GetWindow(out retVal);
                        return retVal;
                    }
                }
            } return IntPtr.Zero;
        }

        /// <summary>
        /// Returns an empty string, never null, when no container is found.
        /// </summary>
        public static string GetMobilizerContainerURL(Mobilizer mobilizerControl) {
            string url = string.Empty;
            IWebBrowser browserContainer = GetContainer(mobilizerControl);
            if (browserContainer != null) {
                url = browserContainer.LocationURL;
            }

            return url;
        }

        /// <summary>
        /// Returns the IHTMLDocument2 interface for the browser container of the specified mobilizer.
        /// </summary>
        /// <param name="mobilizerControl">mobilizer control hosted in the browser</param>
        public static object GetContainerDocument(Mobilizer mobilizerControl) {
            object oRetVal = null;
            IWebBrowser iwbContainer = GetContainer(mobilizerControl);
            if (iwbContainer != null) {
                oRetVal = iwbContainer.Document;
            }

            return oRetVal;
        }

        /// <summary>
        /// Returns the cookie collection for the browser container of the specified mobilizer.
        /// </summary>
        /// <param name="mobilizerControl">mobilizer control hosted in the browser</param>
        public static string GetContainerCookie(Mobilizer mobilizerControl) {
            string result = string.Empty;
            object ihtmlDocument = GetContainerDocument(mobilizerControl);
            if (ihtmlDocument != null) {
                // Read by reflection. If the document's runtime type exposes no public cookie
                // property, the result stays empty.
                PropertyInfo p = ihtmlDocument.GetType().GetProperty("cookie");
                if (p != null) {
                    result = (string)p.GetValue(ihtmlDocument, null);
                    // A null cookie is normalized so callers always get a string.
                    if (result == null) {
                        result = string.Empty;
                    }
                }
            }
            return result;
        }
    }
}
