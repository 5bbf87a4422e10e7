/*
 * Keeps an attached Password property and a PasswordBox's Password in step in both directions, so
 * the password can take part in data binding. A class handler sends box edits to the attached
 * property, and the property's change callback writes new values into the box. A private per-box
 * IsUpdating flag stops each direction from setting off the other.
 */
using System.Windows;
using System.Windows.Controls;

namespace Torritix.Clarity.Controls
{
    public class PasswordManager : DependencyObject
    {
        public static readonly DependencyProperty PasswordProperty =
          DependencyProperty.RegisterAttached("Password",
              typeof(string), typeof(PasswordManager), new PropertyMetadata(OnPasswordValueChanged));

        private static readonly DependencyProperty IsUpdatingProperty =
          DependencyProperty.RegisterAttached("IsUpdating", typeof(bool), typeof(PasswordManager));

        static PasswordManager()
        {
            // Registered once, when the type is first initialised, and it handles PasswordChanged
            // for every PasswordBox, including ones that never use the attached property.
            EventManager.RegisterClassHandler(typeof(PasswordBox), PasswordBox.PasswordChangedEvent, new RoutedEventHandler(PasswordBoxPasswordChanged));
        }
        
        private static void PasswordBoxPasswordChanged(object sender, RoutedEventArgs e)
        {
            PasswordBox passwordBox = sender as PasswordBox;

            if (passwordBox != null && !GetIsUpdating(passwordBox))
            {
                // Raising the flag first makes OnPasswordValueChanged skip writing back into the
                // box for this update.
                SetIsUpdating(passwordBox, true);
                SetPassword(passwordBox, passwordBox.Password);
                SetIsUpdating(passwordBox, false);
            }
        }

        // define the attached properties methods

        public static string GetPassword(DependencyObject obj)
        {
            return (string)obj.GetValue(PasswordProperty);
        }

        public static void SetPassword(DependencyObject obj, string value)
        {
            obj.SetValue(PasswordProperty, value);
        }

        private static void OnPasswordValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            PasswordBox passwordBox = obj as PasswordBox;

            if (passwordBox != null && !GetIsUpdating(passwordBox))
            {
                SetIsUpdating(passwordBox, true);
                // A null value becomes the empty string, so clearing the bound value clears the
                // box.
                passwordBox.Password = e.NewValue == null ? string.Empty : e.NewValue.ToString();
                SetIsUpdating(passwordBox, false);
            }
        }



        private static bool GetIsUpdating(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsUpdatingProperty);
        }

        private static void SetIsUpdating(DependencyObject obj, bool value)
        {
            obj.SetValue(IsUpdatingProperty, value);
        }
    }
}
