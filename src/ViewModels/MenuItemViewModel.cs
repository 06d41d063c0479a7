namespace LocalizalosApp.ViewModels
{
    /// <summary>
    /// One entry of the menu on MasterPage.
    /// </summary>
    public class MenuItemViewModel
    {
        #region Properties
        public string Icon
        {
            get;
            set;
        }

        public string Title
        {
            get;
            set;
        }
        #endregion
    }
}
