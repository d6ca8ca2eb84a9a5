namespace TORDARIX.Controls
{
    /// <summary>
    /// A room's icon: IconName is the room's name, shown in the rooms' icon font.
    /// </summary>
    public class FlowersLabel : FontAwesomeLabel
    {
        public FlowersLabel()
        {
            FontFamily = "Flowers";
        }

        protected override void ShowIcon(string iconName)
        {
            Text = iconName;
        }
    }
}
