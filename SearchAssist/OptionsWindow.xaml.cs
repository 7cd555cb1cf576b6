/*
 * Shows the options dialog. It copies stored user settings into pairs of radio buttons and into
 * combo boxes, and on OK or Apply it writes them back and recolors the whole application. The
 * constructor fills the controls through ApplySettings from a new Properties.Settings instance.
 * SaveSettings reads the controls into another instance, applies the chosen color scheme to
 * application-level brushes, then saves and reloads. OnLoaded and OnClosing restore and store the
 * window placement under the shared key "Options". OnLoaded also picks the render mode from the
 * saved software-rendering flag, not from the radio buttons.
 */
using Microsoft.Search.Interop;
using System.Data.OleDb;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;

namespace SearchAssist
{
	/// <summary>
	/// Interaction logic for OptionsWindow.xaml
	/// </summary>
	public partial class OptionsWindow : Window
	{
		#region Constructor

		/// <summary>
		/// InitializeComponent must run first because it creates the named controls that the brush
		/// assignments and ApplySettings use.
		/// </summary>
		public OptionsWindow()
		{
			this.InitializeComponent();

			// Force color additions to be set in code
			m_SystemColorTxt1.Background = new SolidColorBrush(SystemColors.WindowColor);
			// These sample brushes are built from the SystemColors values at construction time, so
			// they show the system colors as they were when the dialog opened.
			m_SystemColorTxt1.Foreground = new SolidColorBrush(SystemColors.WindowTextColor);
			m_SystemColorTxt2.Background = new SolidColorBrush(SystemColors.ControlLightColor);

			// ApplySettings only sets control state here; nothing is saved until OK or Apply calls
			// SaveSettings.
			this.ApplySettings();
		}
		#endregion Constructor

		#region Events

		/// <summary>
		/// The HwndSource and its handle exist only once the window is loaded, so the render mode
		/// and placement are set here and not in the constructor.
		/// </summary>
		void OnLoaded(object sender, RoutedEventArgs e)
		{
			Properties.Settings settings = new Properties.Settings();

			// Use already created Window to get the current handle and viewport mode.
			HwndSource hwndSource = PresentationSource.FromVisual(this) as HwndSource;
			// RenderMode is set on this window's own composition target, so the software-rendering
			// choice affects only this dialog's drawing.
			HwndTarget hwndTarget = hwndSource.CompositionTarget;
			if (settings.s_SoftwareRendering)
			{
				hwndTarget.RenderMode = RenderMode.SoftwareOnly;
			}
			else
			{
				hwndTarget.RenderMode = RenderMode.Default;
			}

			WindowInteropHelper windowInteropHelper = new WindowInteropHelper(this);
			// Uses the same "Options" key as OnClosing, so the placement stored on the last close
			// is the one read back here.
			WinPlacement winPlacement = new WinPlacement(windowInteropHelper.Handle, "Options");
			winPlacement.ReadWindowPlacement();
		}

		/// <summary>
		/// Runs on every close path, including OK and Cancel, so the window's position is stored
		/// even when settings are not saved.
		/// </summary>
		void OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			WindowInteropHelper windowInteropHelper = new WindowInteropHelper(this);
			WinPlacement winPlacement = new WinPlacement(windowInteropHelper.Handle, "Options");
			winPlacement.WriteWindowPlacement();
		}
		#endregion Events

		#region EventHandlers

		/// <summary>
		/// Each boolean setting drives an On/Yes button and its Off/No partner with opposite
		/// values, so one button of each pair is checked.
		/// </summary>
		private void ApplySettings()
		{
			Properties.Settings settings = new Properties.Settings();

			m_SmartPropSelectOn.IsChecked = settings.s_SmartPropertySelection;
			m_SmartPropSelectOff.IsChecked = !settings.s_SmartPropertySelection;

			m_AutoDeleteByKindOn.IsChecked = settings.s_AutoDeleteByKind;
			m_AutoDeleteByKindOff.IsChecked = !settings.s_AutoDeleteByKind;

			m_PromptToSaveFileYes.IsChecked = settings.s_PromptOnSave;
			m_PromptToSaveFileNo.IsChecked = !settings.s_PromptOnSave;

			m_PromptBeforeDeleteYes.IsChecked = settings.s_PromptOnRowDelete;
			m_PromptBeforeDeleteNo.IsChecked = !settings.s_PromptOnRowDelete;

			m_PromptBeforeAutoDeleteYes.IsChecked = settings.s_PromptOnAutoDelete;
			m_PromptBeforeAutoDeleteNo.IsChecked = !settings.s_PromptOnAutoDelete;

			m_ShowDeleteButtonsOn.IsChecked = settings.s_DeleteButtonsOn;
			m_ShowDeleteButtonOff.IsChecked = !settings.s_DeleteButtonsOn;

			m_ShowInsertButtonsOn.IsChecked = settings.s_InsertButtonsOn;
			m_ShowInsertButtonOff.IsChecked = !settings.s_InsertButtonsOn;

			// Force software rendering for this window - See OnLoaded
			m_SoftwareRenderingOn.IsChecked = settings.s_SoftwareRendering;
			m_SoftwareRenderingOff.IsChecked = !settings.s_SoftwareRendering;

			// Auto delete by kind depends on smart property selection, so its controls are
			// disabled when that is off. This method never re-enables them;
			// m_SmartPropSelectOn_Checked does that.
			if (!settings.s_SmartPropertySelection)
			{
				m_AutoDeleteByKindOn.IsEnabled = false;
				m_AutoDeleteByKindOff.IsEnabled = false;
				m_AutoDeleteByKindTxt.IsEnabled = false;
			}

			m_PromptBeforeClearYes.IsChecked = settings.s_PromptOnClear;
			m_PromptBeforeClearNo.IsChecked = !settings.s_PromptOnClear;

			// These integer settings are used directly as combo box indices, and SaveSettings
			// writes SelectedIndex back unchanged, so the stored numbers must follow the item
			// order in the XAML.
			m_SearchToCmb.SelectedIndex = settings.s_DefaultSendSearchTo;
			m_EscCmb.SelectedIndex = settings.s_EscKeyBehavior;
			m_MenuShowCmb.SelectedIndex = settings.s_MenuShow;

			// The background is stored as a color name, or for the system scheme as the ToString
			// form of SystemColors.WindowColor. The system choice matches only if that color
			// string is the same as when it was saved.
			if (settings.s_ColorBackground == "Navy")
			{
				m_CSNavy.IsChecked = true;
			}
			else if (settings.s_ColorBackground == "Red")
			{
				m_CSRed.IsChecked = true;
			}
			else if (settings.s_ColorBackground == "Green")
			{
				m_CSGreen.IsChecked = true;
			}
			else if (settings.s_ColorBackground == "Black")
			{
				m_CSBlack.IsChecked = true;
			}
			else if (settings.s_ColorBackground == "Brown")
			{
				m_CSBrown.IsChecked = true;
			}
			else if (settings.s_ColorBackground == "Indigo")
			{
				m_CSIndigo.IsChecked = true;
			}
			else if (settings.s_ColorBackground == "Teal")
			{
				m_CSTeal.IsChecked = true;
			}
			else if (settings.s_ColorBackground == "DarkOliveGreen")
			{
				m_CSDarkOliveGreen.IsChecked = true;
			}
			else if (settings.s_ColorBackground == "LightGray")
			{
				m_CSLightgray.IsChecked = true;
			}
			else if (settings.s_ColorBackground == SystemColors.WindowColor.ToString())
			{
				m_CSSystem.IsChecked = true;
			}
			else
			{
				// Any value not recognized above, including one saved under different system
				// colors, falls back to the Navy scheme.
				m_CSNavy.IsChecked = true;
			}
		}

		/// <summary>
		/// Writes every control back into a fresh settings instance. IsChecked is a nullable bool,
		/// so comparing with true treats both null and false as off.
		/// </summary>
		private void SaveSettings()
		{
			Properties.Settings settings = new Properties.Settings();

			if (m_SmartPropSelectOn.IsChecked == true)
			{
				settings.s_SmartPropertySelection = true;
			}
			else
			{
				settings.s_SmartPropertySelection = false;
			}

			if (m_AutoDeleteByKindOn.IsChecked == true)
			{
				settings.s_AutoDeleteByKind = true;
			}
			else
			{
				settings.s_AutoDeleteByKind = false;
			}

			if (m_PromptToSaveFileYes.IsChecked == true)
			{
				settings.s_PromptOnSave = true;
			}
			else
			{
				settings.s_PromptOnSave = false;
			}

			if (m_PromptBeforeDeleteYes.IsChecked == true)
			{
				settings.s_PromptOnRowDelete = true;
			}
			else
			{
				settings.s_PromptOnRowDelete = false;
			}

			if (m_PromptBeforeAutoDeleteYes.IsChecked == true)
			{
				settings.s_PromptOnAutoDelete = true;
			}
			else
			{
				settings.s_PromptOnAutoDelete = false;
			}

			if (m_PromptBeforeClearYes.IsChecked == true)
			{
				settings.s_PromptOnClear = true;
			}
			else
			{
				settings.s_PromptOnClear = false;
			}

			if (m_ShowDeleteButtonsOn.IsChecked == true)
			{
				settings.s_DeleteButtonsOn = true;
			}
			else
			{
				settings.s_DeleteButtonsOn = false;
			}

			if (m_ShowInsertButtonsOn.IsChecked == true)
			{
				settings.s_InsertButtonsOn = true;
			}
			else
			{
				settings.s_InsertButtonsOn = false;
			}

			if (m_SoftwareRenderingOn.IsChecked == true)
			{
				settings.s_SoftwareRendering = true;
			}
			else
			{
				settings.s_SoftwareRendering = false;
			}

			// SelectedIndex is -1 when a combo box has no selection, and that value is stored as
			// is.
			settings.s_DefaultSendSearchTo = m_SearchToCmb.SelectedIndex;
			settings.s_EscKeyBehavior = m_EscCmb.SelectedIndex;
			settings.s_MenuShow = m_MenuShowCmb.SelectedIndex;

			// Set the color code for this window
			if (m_CSNavy.IsChecked == true)
			{
				settings.s_ColorBackground = "Navy";
				settings.s_ColorForeground = "White";
				// The stored highlight names use different casing from the Colors members they
				// stand for, for example "Lightblue" for Colors.LightBlue.
				settings.s_ColorHiliteBackground = "Lightblue";
				if (Application.Current.TryFindResource("app_BackgroundBrush") != null)
				{
					Application.Current.Resources["app_BackgroundBrush"] = new SolidColorBrush(Colors.Navy);
				}
				if (Application.Current.TryFindResource("app_ForegroundBrush") != null)
				{
					Application.Current.Resources["app_ForegroundBrush"] = new SolidColorBrush(Colors.White);
				}
				if (Application.Current.TryFindResource("app_HiBackgroundBrush") != null)
				{
					Application.Current.Resources["app_HiBackgroundBrush"] = new SolidColorBrush(Colors.LightBlue);
				}
			}
			else if (m_CSRed.IsChecked == true)
			{
				settings.s_ColorBackground = "Red";
				settings.s_ColorForeground = "White";
				settings.s_ColorHiliteBackground = "Lightpink";
				if (Application.Current.TryFindResource("app_BackgroundBrush") != null)
				{
					Application.Current.Resources["app_BackgroundBrush"] = new SolidColorBrush(Colors.Red);
				}
				if (Application.Current.TryFindResource("app_ForegroundBrush") != null)
				{
					Application.Current.Resources["app_ForegroundBrush"] = new SolidColorBrush(Colors.White);
				}
				if (Application.Current.TryFindResource("app_HiBackgroundBrush") != null)
				{
					Application.Current.Resources["app_HiBackgroundBrush"] = new SolidColorBrush(Colors.LightPink);
				}
			}
			else if (m_CSGreen.IsChecked == true)
			{
				settings.s_ColorBackground = "Green";
				settings.s_ColorForeground = "White";
				settings.s_ColorHiliteBackground = "Lightgreen";
				if (Application.Current.TryFindResource("app_BackgroundBrush") != null)
				{
					Application.Current.Resources["app_BackgroundBrush"] = new SolidColorBrush(Colors.Green);
				}
				if (Application.Current.TryFindResource("app_ForegroundBrush") != null)
				{
					Application.Current.Resources["app_ForegroundBrush"] = new SolidColorBrush(Colors.White);
				}
				if (Application.Current.TryFindResource("app_HiBackgroundBrush") != null)
				{
					Application.Current.Resources["app_HiBackgroundBrush"] = new SolidColorBrush(Colors.LightGreen);
				}
			}
			else if (m_CSBlack.IsChecked == true)
			{
				settings.s_ColorBackground = "Black";
				settings.s_ColorForeground = "White";
				settings.s_ColorHiliteBackground = "Lightgray";
				if (Application.Current.TryFindResource("app_BackgroundBrush") != null)
				{
					Application.Current.Resources["app_BackgroundBrush"] = new SolidColorBrush(Colors.Black);
				}
				if (Application.Current.TryFindResource("app_ForegroundBrush") != null)
				{
					Application.Current.Resources["app_ForegroundBrush"] = new SolidColorBrush(Colors.White);
				}
				if (Application.Current.TryFindResource("app_HiBackgroundBrush") != null)
				{
					Application.Current.Resources["app_HiBackgroundBrush"] = new SolidColorBrush(Colors.LightGray);
				}
			}
			else if (m_CSBrown.IsChecked == true)
			{
				settings.s_ColorBackground = "Brown";
				settings.s_ColorForeground = "White";
				settings.s_ColorHiliteBackground = "LightGoldenrodYellow";
				if (Application.Current.TryFindResource("app_BackgroundBrush") != null)
				{
					Application.Current.Resources["app_BackgroundBrush"] = new SolidColorBrush(Colors.Brown);
				}
				if (Application.Current.TryFindResource("app_ForegroundBrush") != null)
				{
					Application.Current.Resources["app_ForegroundBrush"] = new SolidColorBrush(Colors.White);
				}
				if (Application.Current.TryFindResource("app_HiBackgroundBrush") != null)
				{
					Application.Current.Resources["app_HiBackgroundBrush"] = new SolidColorBrush(Colors.LightGoldenrodYellow);
				}
			}
			else if (m_CSIndigo.IsChecked == true)
			{
				settings.s_ColorBackground = "Indigo";
				settings.s_ColorForeground = "White";
				settings.s_ColorHiliteBackground = "Lavender";
				if (Application.Current.TryFindResource("app_BackgroundBrush") != null)
				{
					Application.Current.Resources["app_BackgroundBrush"] = new SolidColorBrush(Colors.Indigo);
				}
				if (Application.Current.TryFindResource("app_ForegroundBrush") != null)
				{
					Application.Current.Resources["app_ForegroundBrush"] = new SolidColorBrush(Colors.White);
				}
				if (Application.Current.TryFindResource("app_HiBackgroundBrush") != null)
				{
					Application.Current.Resources["app_HiBackgroundBrush"] = new SolidColorBrush(Colors.Lavender);
				}
			}
			else if (m_CSTeal.IsChecked == true)
			{
				settings.s_ColorBackground = "Teal";
				settings.s_ColorForeground = "White";
				settings.s_ColorHiliteBackground = "Tan";
				if (Application.Current.TryFindResource("app_BackgroundBrush") != null)
				{
					Application.Current.Resources["app_BackgroundBrush"] = new SolidColorBrush(Colors.Teal);
				}
				if (Application.Current.TryFindResource("app_ForegroundBrush") != null)
				{
					Application.Current.Resources["app_ForegroundBrush"] = new SolidColorBrush(Colors.White);
				}
				if (Application.Current.TryFindResource("app_HiBackgroundBrush") != null)
				{
					Application.Current.Resources["app_HiBackgroundBrush"] = new SolidColorBrush(Colors.Tan);
				}
			}
			else if (m_CSDarkOliveGreen.IsChecked == true)
			{
				settings.s_ColorBackground = "DarkOliveGreen";
				settings.s_ColorForeground = "White";
				settings.s_ColorHiliteBackground = "Khaki";
				if (Application.Current.TryFindResource("app_BackgroundBrush") != null)
				{
					Application.Current.Resources["app_BackgroundBrush"] = new SolidColorBrush(Colors.DarkOliveGreen);
				}
				if (Application.Current.TryFindResource("app_ForegroundBrush") != null)
				{
					Application.Current.Resources["app_ForegroundBrush"] = new SolidColorBrush(Colors.White);
				}
				if (Application.Current.TryFindResource("app_HiBackgroundBrush") != null)
				{
					Application.Current.Resources["app_HiBackgroundBrush"] = new SolidColorBrush(Colors.Khaki);
				}
			}
			else if (m_CSLightgray.IsChecked == true)
			{
				settings.s_ColorBackground = "LightGray";
				// Light gray is the only named scheme with a black foreground, because white text
				// would be hard to read on it.
				settings.s_ColorForeground = "Black";
				settings.s_ColorHiliteBackground = "Gray";
				if (Application.Current.TryFindResource("app_BackgroundBrush") != null)
				{
					Application.Current.Resources["app_BackgroundBrush"] = new SolidColorBrush(Colors.LightGray);
				}
				if (Application.Current.TryFindResource("app_ForegroundBrush") != null)
				{
					Application.Current.Resources["app_ForegroundBrush"] = new SolidColorBrush(Colors.Black);
				}
				if (Application.Current.TryFindResource("app_HiBackgroundBrush") != null)
				{
					Application.Current.Resources["app_HiBackgroundBrush"] = new SolidColorBrush(Colors.Gray);
				}
			}
			else if (m_CSSystem.IsChecked == true)
			{
				// The system scheme stores the current system colors as strings, which is the form
				// ApplySettings compares against to restore this choice.
				settings.s_ColorBackground = SystemColors.WindowColor.ToString();
				settings.s_ColorForeground = SystemColors.WindowTextColor.ToString();
				settings.s_ColorHiliteBackground = SystemColors.ControlLightColor.ToString();
				if (Application.Current.TryFindResource("app_BackgroundBrush") != null)
				{
					Application.Current.Resources["app_BackgroundBrush"] = new SolidColorBrush(SystemColors.WindowColor);
				}
				if (Application.Current.TryFindResource("app_ForegroundBrush") != null)
				{
					Application.Current.Resources["app_ForegroundBrush"] = new SolidColorBrush(SystemColors.WindowTextColor);
				}
				if (Application.Current.TryFindResource("app_HiBackgroundBrush") != null)
				{
					Application.Current.Resources["app_HiBackgroundBrush"] = new SolidColorBrush(SystemColors.ControlLightColor);
				}
			}

			// Everything read at startup is saved in user.config
			settings.Save();

			// Required since colors are read at startup as well
			settings.Reload();
		}

		/// <summary>
		/// Closes without saving. Settings already written by Apply stay saved, and OnClosing still
		/// stores the window placement.
		/// </summary>
		private void OnClickCancel(object sender, RoutedEventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Saves before closing, so the new settings exist before anything reacts to this window
		/// closing.
		/// </summary>
		private void OnClickOK(object sender, RoutedEventArgs e)
		{
			SaveSettings();
			this.Close();
		}

		/// <summary>
		/// Saves and keeps the dialog open. The new colors show at once through the replaced
		/// brushes, but a software-rendering change only applies the next time OnLoaded runs.
		/// </summary>
		private void OnClickApply(object sender, RoutedEventArgs e)
		{
			SaveSettings();
		}

		/// <summary>
		/// Reverses the disabling done in ApplySettings and the Off handler, because auto delete by
		/// kind is only meaningful with smart property selection on.
		/// </summary>
		private void m_SmartPropSelectOn_Checked(object sender, RoutedEventArgs e)
		{
			m_SPSExplainTextBlock.Text = "Only properties for referenced file kinds and file types will be shown.";
			m_AutoDeleteByKindOn.IsEnabled = true;
			m_AutoDeleteByKindOff.IsEnabled = true;
			m_AutoDeleteByKindTxt.IsEnabled = true;
		}

		/// <summary>
		/// Changes only the explanation text and the enabled state of the dependent controls. No
		/// setting is written until SaveSettings runs.
		/// </summary>
		private void m_SmartPropSelectOff_Checked(object sender, RoutedEventArgs e)
		{
			m_SPSExplainTextBlock.Text = "All properties will be shown.\n\nAny file saved while Smart Property Selection is off cannot be opened when it is on.\n\nThe current search will be cleared.";
			m_AutoDeleteByKindOn.IsEnabled = false;
			m_AutoDeleteByKindOff.IsEnabled = false;
			m_AutoDeleteByKindTxt.IsEnabled = false;
		}

		private void OnLicenseButtonClick(object sender, RoutedEventArgs e)
		{
			// ShowDialog blocks this window until the license window is closed.
			LicenseWindow licWin = new LicenseWindow();
			licWin.ShowDialog();
		}

		private void OnAboutButtonClick(object sender, RoutedEventArgs e)
		{
			// Opened modally in the same way as the license window.
			AboutWindow aboutWin = new AboutWindow();
			aboutWin.ShowDialog();
		}

		/// <summary>
		/// The selected tab index picks a help topic range, and the first topic of each range
		/// (x001) is opened. Any other tab index opens no help.
		/// </summary>
		private void OnClickHelp(object sender, RoutedEventArgs e)
		{
			// 4000 : Properties
			// 5000 : Appearance
			// 6000 : Prompts
			switch (m_OptionsTabCntrl.SelectedIndex)
			{
				case 0:
					System.Windows.Forms.Help.ShowHelp(null, "Help\\SAHelp.chm", System.Windows.Forms.HelpNavigator.TopicId, "4001");
					break;

				case 1:
					System.Windows.Forms.Help.ShowHelp(null, "Help\\SAHelp.chm", System.Windows.Forms.HelpNavigator.TopicId, "5001");
					break;

				case 2:
					System.Windows.Forms.Help.ShowHelp(null, "Help\\SAHelp.chm", System.Windows.Forms.HelpNavigator.TopicId, "6001");
					break;
			}
		}

		private void OnSoftwareRenderingOnClick(object sender, RoutedEventArgs e)
		{
			// Asks for confirmation because software rendering is slower. Answering No puts the
			// pair back to Off, and Yes leaves On checked, which only takes effect after saving
			// and reopening the window.
			if (MessageBox.Show("Warning - Software rendering is slower than Hardware Acceleration. Only turn this on if you are experiencing windows drawing problems. Are you sure ?", "Are you sure you want to turn on Software Rendering ?",
				MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.No)
			{
				m_SoftwareRenderingOn.IsChecked = false;
				m_SoftwareRenderingOff.IsChecked = true;
			}
		}
	}
	#endregion EventHandlers

}
