/*
 * Shows a modal message dialog and returns the button that closed it. Every public Show and
 * ShowCustomButtons overload calls CommonShow, which builds a size-limited Window, puts a new
 * instance in it as its content and blocks in ShowDialog. The constructor only stores the
 * settings. OnApplyTemplate later applies them to the templated parts: the buttons, the detail
 * text box and the item list box. A button click records a result from the button's part name and
 * closes the window, after which CommonShow reads Result.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Jalmenex.Common.Tools.Properties;

namespace Jalmenex.Common.Tools.WPFControls.WPFMessageBox
{
    public class WPFMessageBox : Control
    {
        private readonly bool _isListBoxVisible;
        private readonly IEnumerable<object> _listBoxSource;
        private readonly bool _isTextBoxVisible;
        private readonly string _textBoxText;
        /// <summary>
        /// Keeps MessageBoxResult.None, the enum's default value, when the window is closed without
        /// a button, for example from the title bar.
        /// </summary>
        private MessageBoxResult _result;

        /// <summary>
        /// These part names are looked up in the template, and the same strings are matched in
        /// InitializeButtons and ProcessResult, so renaming one means changing all three places.
        /// </summary>
        private readonly string[] _buttonNames = 
        { "PART_NoButton", "PART_CancelButton", "PART_YesButton", "PART_OkButton" };

        private readonly MessageBoxButton _messageBoxButtons;
        private readonly MessageBoxImage _messageBoxImage;
        private readonly string _listBoxName = "PART_ListBox";
        private readonly string _textBoxName = "PART_TextBox";
        private readonly Window _container;
        /// <summary>
        /// Resource defaults, replaced in the constructor only when a non-empty custom label is
        /// passed; null or empty keeps the default.
        /// </summary>
        private readonly string _yesButtonCustomName = WpfControlsResources.YesButton;
        private readonly string _noButtonCustomName = WpfControlsResources.NoButton;
       
        /// <summary>
        /// Selects which extra area the template shows; Simple shows neither the text box nor the
        /// list box.
        /// </summary>
        private enum MessageBoxType
        {
            Simple = 0,
            AdditionalText = 1,
            ListBox = 2
        }

        static WPFMessageBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(WPFMessageBox), new FrameworkPropertyMetadata(typeof(WPFMessageBox)));
        }

        private WPFMessageBox(string text, MessageBoxType type, MessageBoxButton messageBoxButtons,
                             MessageBoxImage image, string additionalText, IEnumerable<object> additionalItems, string customYesName, string customNoName, Window container)
        {
            Text = text;
            _container = container;
            _messageBoxButtons = messageBoxButtons;
            _textBoxText = additionalText;
            _listBoxSource = additionalItems;
            // Simple has no case, so both visibility flags stay false; the flags are readonly and
            // so can only be set here.
            switch (type)
            {
                case MessageBoxType.AdditionalText:
                    _isTextBoxVisible = true;
                    break;
                case MessageBoxType.ListBox:
                    _isListBoxVisible = true;
                    break;
            }

            // Runs before any template is applied, so ImageSource is already set when the template
            // reads it.
            InitImageSource(this, image);

            if (!String.IsNullOrEmpty(customYesName))
                _yesButtonCustomName = customYesName;
            if (!String.IsNullOrEmpty(customNoName))
                _noButtonCustomName = customNoName;
        }

        /// <summary>
        /// Only Hand loads an icon; MessageBoxImage.Error and Stop share its value and behave the
        /// same, while every other value leaves ImageSource null.
        /// </summary>
        private static void InitImageSource(WPFMessageBox messageBox, MessageBoxImage icon)
        {
            switch (icon )
            {
                case MessageBoxImage.None:
                case MessageBoxImage.Asterisk:
                case MessageBoxImage.Question :
                case MessageBoxImage.Warning  :
                    break;
                case MessageBoxImage.Hand :
                    const string imageName = "Error.ico";
                    // Pack URI for Error.ico in the Resources folder of the Common.Tools assembly.
                    var uriString = string.Format("pack://application:,,,/Common.Tools;component/Resources/{0}", imageName);
                    messageBox.ImageSource = (ImageSource)new ImageSourceConverter().ConvertFromString(uriString);
                    break;
            }
        }
		
		/// <summary>
		/// Each part is found with an "as" cast and a null check, so a template can leave out any
		/// of them without an exception.
		/// </summary>
		public override void OnApplyTemplate()
		{
		    base.OnApplyTemplate();
			foreach (var name in _buttonNames)
            {
                var button = Template.FindName(name, this) as Button;
                if (button != null)
                    InitializeButtons(button);
            }

            // The text and list values are assigned even when their control is hidden; only
            // Visibility depends on the message type.
            var control = Template.FindName(_textBoxName, this) as TextBox;
            if (control != null)
            {
                control.Text = _textBoxText;
                control.Visibility = _isTextBoxVisible ? Visibility.Visible : Visibility.Collapsed;
                
                // Forced to read-only every time the template is applied, so the user cannot edit
                // the detail text.
                control.IsReadOnly = true;
            }

            var listBox = Template.FindName(_listBoxName, this) as ListBox;
            if (listBox != null)
            {
                // A null source leaves the list empty.
                listBox.ItemsSource = _listBoxSource;
                listBox.Visibility = _isListBoxVisible ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Attaches the click handler, then sets the label and visibility from the button set; for
        /// example, YesNo shows Yes and No and collapses Cancel and OK, so they take no layout
        /// space.
        /// </summary>
        private void InitializeButtons(Button button)
        {
            button.Click += ButtonOnClick;

            switch (button.Name)
            {
                    case "PART_NoButton":
                        button.Content = _noButtonCustomName;
                    button.Visibility = _messageBoxButtons == MessageBoxButton.YesNo ||
                                          _messageBoxButtons ==MessageBoxButton.YesNoCancel ?
                        Visibility.Visible: Visibility.Collapsed;
                    break;
                case "PART_CancelButton":
                    button.Content = WpfControlsResources.CancelButton;
                    button.Visibility = _messageBoxButtons == MessageBoxButton.YesNoCancel ||
                                          _messageBoxButtons == MessageBoxButton.OKCancel ?
                        Visibility.Visible : Visibility.Collapsed;
                    break;
                case "PART_YesButton":
                    button.Content = _yesButtonCustomName;
                    button.Visibility = _messageBoxButtons == MessageBoxButton.YesNo ||
                                          _messageBoxButtons ==MessageBoxButton.YesNoCancel ?
                        Visibility.Visible : Visibility.Collapsed;
                    break;
                case "PART_OkButton":
                    button.Content =  WpfControlsResources.OkButton;
                    button.Visibility = _messageBoxButtons == MessageBoxButton.OK ||
                                          _messageBoxButtons == MessageBoxButton.OKCancel ?
                        Visibility.Visible : Visibility.Collapsed;
                    break;
                default :
                    // Hidden, unlike Collapsed, keeps the button's layout space.
                    button.Visibility = Visibility.Hidden;
                    break;
            }
        }

        private void ButtonOnClick(object sender, RoutedEventArgs routedEventArgs)
        {
            // Without a container no result is recorded; CommonShow always passes one.
            if (_container == null)
                return;
            var button = sender as Button;
            // The clicked button's part name selects the result, so it has to be recorded before
            // closing.
            ProcessResult(button.Name);
            // Closing ends ShowDialog in CommonShow, which then reads Result.
            _container.Close();
        }

        private void ProcessResult(string name)
        {
            switch (name)
            {
                case "PART_NoButton":
                    _result = MessageBoxResult.No;
                    break;
                case "PART_CancelButton":
                    _result = MessageBoxResult.Cancel;
                    break;
                case "PART_YesButton":
                    _result = MessageBoxResult.Yes;
                    break;
                case "PART_OkButton":
                    _result = MessageBoxResult.OK;
                    break;
                default :
                    _result = MessageBoxResult.None;
                    break;
            }
        }

	    public MessageBoxResult Result
	    {
	        get { return _result; }
	    }

        /// <summary>
        /// With SizeToContent the window grows to fit its content but stays between 350x100 and
        /// 500x300, so long text or lists must fit inside 500x300.
        /// </summary>
        private static readonly Size _minSize = new Size(350, 100);
        private static readonly Size _maxSize = new Size(500, 300);

        /// <summary>
        /// The window is centred on the screen even when an owner is given, and the user cannot
        /// resize it.
        /// </summary>
        private static Window InitializeContainer(string title = "", Window owner = null)
        {
           return new Window
                       {
                           Title = title,
                           MinHeight = _minSize.Height,
                           MinWidth = _minSize.Width,
                           MaxHeight = _maxSize.Height,
                           MaxWidth = _maxSize.Width,
                           SizeToContent = SizeToContent.WidthAndHeight,
                           ResizeMode = ResizeMode.NoResize,
                           Owner = owner,
                           WindowStartupLocation = WindowStartupLocation.CenterScreen
                       };
        }

        /// <summary>
        /// Main message text; it is the empty string when it is never set.
        /// </summary>
        public static readonly DependencyProperty TextProperty =
                    DependencyProperty.Register("Text", typeof(string), typeof(WPFMessageBox), new UIPropertyMetadata(string.Empty));
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// Stays null unless InitImageSource loaded the error icon.
        /// </summary>
        public static readonly DependencyProperty ImageSourceProperty =
            DependencyProperty.Register("ImageSource", typeof(ImageSource), typeof(WPFMessageBox));

        public ImageSource ImageSource
        {
            get { return (ImageSource)GetValue(ImageSourceProperty); }
            set { SetValue(ImageSourceProperty, value); }
        }

        /// <summary>
        /// Builds the window and the control, makes the control the window's content and blocks in
        /// ShowDialog until a click or the title bar closes it, then returns the stored result.
        /// </summary>
        private static MessageBoxResult CommonShow(string caption,
            string text, MessageBoxType type,
            MessageBoxButton buttons,
            MessageBoxImage image, string additionalText = "",
            IEnumerable<object> additionalItems = null,
            string customYesName = null, string customNoName = null,
            Window owner = null)
        {
            var window = InitializeContainer(caption, owner);
            var messageBox = new WPFMessageBox(text, type, buttons, image, additionalText, additionalItems, customYesName, customNoName, window);
            
            window.Content = messageBox;
            window.ShowDialog();
            return messageBox.Result;
        }

        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "string")]  
        public static MessageBoxResult Show(string caption, string text, MessageBoxButton buttons = MessageBoxButton.OK,
            MessageBoxImage image = MessageBoxImage.None, Window owner = null)
        {
            // Plain message with neither detail area; buttons default to OK.
            return CommonShow(caption, text, MessageBoxType.Simple, buttons, image, owner: owner);
        }

        public static MessageBoxResult ShowCustomButtons(string caption, string text, string customYesName,
            MessageBoxImage image = MessageBoxImage.None, string customNoName = null, Window owner = null)
        {
            // Always uses YesNo; a null customNoName keeps the default No label.
            return CommonShow(caption, text, MessageBoxType.Simple, MessageBoxButton.YesNo, image,
                              customYesName: customYesName, customNoName: customNoName, owner: owner);
        }

        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "string")] 
        public static MessageBoxResult Show(string caption, string text, string additionalText, MessageBoxButton buttons = MessageBoxButton.OK,
            MessageBoxImage image = MessageBoxImage.None, Window owner = null)
        {
            // Adds read-only detail text below the message.
            return CommonShow(caption, text, MessageBoxType.AdditionalText, buttons, image, additionalText, owner: owner);
        }

        public static MessageBoxResult ShowCustomButtons(string caption, string text, string additionalText, string customYesName,
            MessageBoxImage image = MessageBoxImage.None, string customNoName = null, Window owner = null)
        {
            return CommonShow(caption, text, MessageBoxType.AdditionalText, MessageBoxButton.YesNo, image, additionalText,customYesName:customYesName, customNoName: customNoName, owner: owner);
        }

        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "string")] 
        public static MessageBoxResult Show(string caption, string text, IEnumerable<object> items, MessageBoxButton buttons = MessageBoxButton.OK,
            MessageBoxImage image = MessageBoxImage.None, Window owner = null)
        {
            // Lists the items in the list box; a null items argument shows an empty list.
            return CommonShow(caption, text, MessageBoxType.ListBox, buttons, image, additionalItems: items, owner: owner);
        }

        public static MessageBoxResult ShowCustomButtons(string caption, string text,
            IEnumerable<object> items, string customYesName, 
            MessageBoxImage image = MessageBoxImage.None, string customNoName = null, Window owner = null)
        {
            // List variant with YesNo buttons and a custom Yes label.
            return CommonShow(caption, text, MessageBoxType.ListBox, MessageBoxButton.YesNo, image, additionalItems: items,
                              customYesName: customYesName,  customNoName: customNoName, owner: owner);
        }
    }
}
