namespace TORDARIX
{
    /// <summary>
    /// The keys under which App configures each page for navigation.
    /// </summary>
    public enum AppPages
    {
        MainPage,
        LoginPage,
        BookingsPage,
        AnnouncementsPage,
        PoliciesPage,
        SupportPage,
        CreateBookingPage,
        RoomsPage,
        PolicyViewPage
    }
}
