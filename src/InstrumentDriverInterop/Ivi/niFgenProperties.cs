namespace InstrumentDriverInterop.Ivi
{
    /// <summary>
    /// Attribute ids for the niFgen attribute methods, which cast a member straight to the
    /// driver's id. The project names none, so none is declared.
    /// </summary>
    public enum niFgenProperties
    {
    }
}
