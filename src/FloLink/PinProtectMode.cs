namespace FloLink
{
    /// <summary>
    /// What PinProtect asks for: the meter's PIN to unlock it, or a new PIN to set.
    /// </summary>
    public enum PinProtectMode
    {
        UNLOCK,
        SET
    }
}
