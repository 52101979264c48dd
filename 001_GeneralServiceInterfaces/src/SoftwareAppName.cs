namespace GeneralServiceInterfaces
{
#pragma warning disable 1591

    /// <summary>
    /// enumerates the software applications
    /// </summary>
    public enum SoftwareAppName
    {
        /// <summary>
        /// Member order fixes the underlying values from zero, so reordering changes them.
        /// </summary>
        SY,
        SIPPY,
        SS,
        BR,
        OCTOPUS,
        BM
    }

#pragma warning restore
}
