/*
 * Loads a WPF UserControl by class name from an assembly file, takes the view model that the
 * control placed in its DataContext, gives that view model the database context, and wraps the
 * control in an ElementHost. The host is sized from the control's measured desired size scaled to
 * screen DPI, so the Windows Forms window can fit the WPF content.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using SOLRELIO.GalreVik.Core;
using SOLRELIO.GalreVik.Extensions.Properties;

namespace SOLRELIO.GalreVik.Extensions.ExtViews
{
	/// <summary>Class providing static methods to load and manage ViewModel windows (UserControl).</summary>
	public static class UcManager{
		/// <summary>Load a Window (as UserControl) and create the corresponding ViewModel.</summary>
		/// <param name="className">Class name of the UserControl (Ex: "LetterOfCredit.UtilisationView").</param>
		/// <param name="assemblyPath">The path of the Dll containing the concrete ViewModel.</param>
		/// <param name="context">The Database context for the window.</param>
		/// <param name="viewModel">Output parameter, the ViewModel of the UserControl.</param>
		/// <returns>The ElementHost integrating the WPF UserControl.</returns>
		public static System.Windows.Forms.Control GetUserControl(string className, string assemblyPath, Context context, out ViewModelBase viewModel){
			// Instantiation of the UserControl
			var userControl = AssemblyHelper.CreateInstanceByName<UserControl>(Path.GetFullPath(assemblyPath), className);

			// Instantiation of the ViewModel
			viewModel = (ViewModelBase) userControl.DataContext;
			
			// The UserControl must create its own view model as its DataContext; a null one stops
			// loading with the ErrViewMustCreateViewModel message, and a DataContext of another
			// type makes the cast above throw.
			if (viewModel == null)
				throw new Exception(Resources.ErrViewMustCreateViewModel);

			// Context
			viewModel.Context = context;

			// Provide integration of WPF Window to Windows.Forms
			var host = new ElementHost();

			// Adjust Winform window size to WPF window size, with Dpi scale
			userControl.Measure(new System.Windows.Size(double.PositiveInfinity, double.PositiveInfinity));
			// A Graphics object for the zero window handle reads the desktop's DPI, which converts
			// WPF units of 1/96 inch into pixels.
			using (var graphics = Graphics.FromHwnd(IntPtr.Zero)){
				// Example: a desired width of 400 at 144 DPI gives 400 * 144 / 96 = 600 pixels;
				// the int cast drops any fraction.
				var width = (int) (userControl.DesiredSize.Width  * graphics.DpiX / 96);
				var height = (int) (userControl.DesiredSize.Height * graphics.DpiY / 96);
				host.Size = new System.Drawing.Size(width, height);
			}

			// Integrate WPF Window
			host.Child = userControl;
			return host;
		}
    }
}
