using System;
using System.Runtime.InteropServices;

namespace RallaLia.PKM.Mobilizer.Host
{
	[ComImport, 
	Guid("eab22ac1-30c1-11cf-a7eb-0000c05bae0b"), 
	InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	#pragma warning disable 108
	internal interface IWebBrowser
	{
		bool AddressBar { get; set; }
		object Application { get; }
		bool Busy { get; }
		object Container { get; }
		object Document { get; }
		string FullName { get; }
		bool FullScreen { get; set; }
		int Height { get; set; }
		int HWND { get; }
		int Left { get; set; }
		string LocationName { get; }
		string LocationURL { get; }
		bool MenuBar { get; set; }
		string Name { get; }
		bool Offline { get; set; }
		object Parent { get; }
		string Path { get; }
		int ReadyState { get; }
		bool RegisterAsBrowser { get; set; }
		bool RegisterAsDropTarget { get; set; }
		bool Resizable { get; set; }
		bool Silent { get; set; }
		bool StatusBar { get; set; }
		string StatusText { get; set; }
		bool TheaterMode { get; set; }
		int ToolBar { get; set; }
		int Top { get; set; }
		bool TopLevelContainer { get; }
		string Type { get; }
		bool Visible { get; set; }
		int Width { get; set; }

		void ClientToWindow(ref int pcx, ref int pcy);
		/// <summary>
		/// Input and output travel as ref object, so they marshal as VARIANTs, and pvaOut receives
		/// the command's result.
		/// </summary>
		void ExecWB (int cmdID, int cmdexecopt, ref object pvaIn, ref object pvaOut); 
		object GetProperty(string Property);
		void GoBack();
		void GoForward();
		void GoHome();
		void GoSearch();
		void Navigate(string URL, ref object Flags, ref object TargetFrameName, ref object PostData, ref object Headers);
		/// <summary>
		/// Unlike Navigate, Navigate2 also takes the URL as a ref object VARIANT rather than a
		/// string.
		/// </summary>
		void Navigate2(ref object URL, ref object Flags, ref object TargetFrameName, ref object PostData, ref object Headers);
		int QueryStatusWB(int cmdID);
		void Quit();
		void Refresh();
		void Refresh2(ref object Level);
		void ShowBrowserBar(ref object pvaClsid, ref object pvarShow, ref object pvarSize);
		void Stop();
	}
}
