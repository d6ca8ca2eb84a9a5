/*
 * Makes an icon label tappable: one tap recognizer, attached at construction, forwards each tap to
 * whichever ICommand the Command property holds at that moment.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace TORDARIX.Controls
{
    /// <summary>
    /// A Font Awesome icon label that runs Command when it is tapped.
    /// </summary>
    public class FALabelWCmd : FontAwesomeLabel
    {
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(
            nameof(Command), typeof(ICommand), typeof(FALabelWCmd));

        public FALabelWCmd()
        {
            GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    // A tap does nothing while Command is null or refuses to run, and null is the
                    // only parameter ever passed.
                    if (Command != null && Command.CanExecute(null))
                        Command.Execute(null);
                })
            });
        }

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }
    }
}
