/*
 * Supplies the Visual Basic My objects Computer, Application, User and WebServices for this
 * assembly. Each property hands its request to a static ThreadSafeObjectProvider, which creates
 * the instance on first access and keeps it in a ContextValue, so later reads in the same context
 * get the same object. MyWebServices holds the create and dispose helpers that its group
 * collection attribute names for SOAP client proxies.
 */
namespace RallaLia.PKM.InsertExpress.My {
    
    
    [global::Microsoft.VisualBasic.CompilerServices.StandardModuleAttribute()]
    [global::Microsoft.VisualBasic.HideModuleNameAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("MyTemplate", "8.0.0.0")]
    internal sealed class MyProject {
        
        /// <summary>
        /// Each provider keeps its instance in a ContextValue rather than in the static field
        /// itself.
        /// </summary>
        private static readonly ThreadSafeObjectProvider<MyComputer> m_ComputerObjectProvider = new ThreadSafeObjectProvider<MyComputer>();
        
        private static readonly ThreadSafeObjectProvider<MyApplication> m_AppObjectProvider = new ThreadSafeObjectProvider<MyApplication>();
        
        private static readonly ThreadSafeObjectProvider<global::Microsoft.VisualBasic.ApplicationServices.User> m_UserObjectProvider = new ThreadSafeObjectProvider<global::Microsoft.VisualBasic.ApplicationServices.User>();
        
        private static readonly ThreadSafeObjectProvider<MyWebServices> m_MyWebServicesObjectProvider = new ThreadSafeObjectProvider<MyWebServices>();
        
        [global::System.ComponentModel.Design.HelpKeywordAttribute("My.Computer")]
        [global::System.Diagnostics.DebuggerHidden()]
        internal static MyComputer Computer {
            get {
                // Created lazily on the first read in the current context; later reads return the
                // same MyComputer.
                return m_ComputerObjectProvider.GetInstance;
            }
        }
        
        [global::System.ComponentModel.Design.HelpKeywordAttribute("My.Application")]
        [global::System.Diagnostics.DebuggerHidden()]
        internal static MyApplication Application {
            get {
                return m_AppObjectProvider.GetInstance;
            }
        }
        
        [global::System.ComponentModel.Design.HelpKeywordAttribute("My.User")]
        [global::System.Diagnostics.DebuggerHidden()]
        internal static global::Microsoft.VisualBasic.ApplicationServices.User User {
            get {
                return m_UserObjectProvider.GetInstance;
            }
        }
        
        [global::System.ComponentModel.Design.HelpKeywordAttribute("My.WebServices")]
        [global::System.Diagnostics.DebuggerHidden()]
        internal static MyWebServices WebServices {
            get {
                return m_MyWebServicesObjectProvider.GetInstance;
            }
        }
        
        /// <summary>
        /// The group collection attribute names Create__Instance__ and Dispose__Instance__ as the
        /// methods that create and release members of the SOAP client proxy group.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        [global::Microsoft.VisualBasic.MyGroupCollectionAttribute("System.Web.Services.Protocols.SoapHttpClientProtocol", "Create__Instance__", "Dispose__Instance__", "")]
        internal sealed class MyWebServices {
            
            /// <summary>
            /// These overrides only forward to the base class; with EditorBrowsable set to Never
            /// they keep the object members out of IntelliSense on My.WebServices.
            /// </summary>
            [global::System.Diagnostics.DebuggerHidden()]
            [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
            public override bool Equals(object o) {
                return base.Equals(o);
            }
            
            [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
            [global::System.Diagnostics.DebuggerHidden()]
            public override int GetHashCode() {
                return base.GetHashCode();
            }
            
            [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
            [global::System.Diagnostics.DebuggerHidden()]
            internal new global::System.Type GetType() {
                return typeof(MyWebServices);
            }
            
            [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
            [global::System.Diagnostics.DebuggerHidden()]
            public override string ToString() {
                return base.ToString();
            }

			/// <summary>
			/// A null field gets a fresh T, while an existing instance is returned unchanged, so
			/// repeated reads reuse one proxy.
			/// </summary>
			[global::System.Diagnostics.DebuggerHidden()]
			private static T Create__Instance__<T>(T instance) where T : new() {
				if (instance == null) {
					return new T();
				} else {
					return instance;
				}
			}
			
			[global::System.Diagnostics.DebuggerHidden()]
			private void Dispose__Instance__<T>(ref T instance) {
				instance = default(T);
			}
		}
        
        /// <summary>
        /// The new() constraint lets GetInstance build T with its parameterless constructor when
        /// nothing is stored yet.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        [global::System.Runtime.InteropServices.ComVisibleAttribute(false)]
        internal sealed class ThreadSafeObjectProvider<T> where T : new() {
            
            private readonly global::Microsoft.VisualBasic.MyServices.Internal.ContextValue<T> m_Context;
            
            internal T GetInstance {
                [global::System.Diagnostics.DebuggerHidden()]
                get {
                    // A null stored value means nothing has been created in this context yet, so a
                    // new T is made and stored before returning; two reads in the same context
                    // return the same object.
                    T value = m_Context.Value;
                    if (value == null) {
                        value = new T();
                        m_Context.Value = value;
                    }
                    return value;
                }
            }
            
            [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
            [global::System.Diagnostics.DebuggerHidden()]
            public ThreadSafeObjectProvider() {
                // The ContextValue is created once per provider here, and the readonly field keeps
                // it for the provider's lifetime.
                m_Context = new global::Microsoft.VisualBasic.MyServices.Internal.ContextValue<T>();
            }
        }
    }
}
