namespace POSLoaderLibrary.POSDevice.Header
{
    /// <summary>
    /// Result of FTPConnect.UploadFirmwareFile, returned as int.
    /// </summary>
    public enum ErrorCode
    {
        success = 0,
        WRONG_FIRMWARE,
        UPLOAD_FAILED
    }
}
