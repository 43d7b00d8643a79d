namespace topdf
{
    /// <summary>
    /// The Office programs whose install path GetOffice looks up.
    /// </summary>
    enum OfficeComponent
    {
        Word,
        Excel,
        PowerPoint,
        Outlook
    }
}
