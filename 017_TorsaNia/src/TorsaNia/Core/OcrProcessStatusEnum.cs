namespace TorsaNia.Core
{
    /// <summary>
    /// Enumerates the statuses that an OcrProcess can have.
    /// </summary>
    public enum OcrProcessStatusEnum
    {
        /// <summary>
        /// OCR process is stopped. It has not undertaken a OCR task since its last load.
        /// </summary>
        Stopped,
        /// <summary>
        /// OCR process is undertaking its initial startup procedure or recovery from an error
        /// </summary>
        Starting,
        /// <summary>
        /// OCR process is ready for a task assignment.
        /// </summary>
        Ready,
        /// <summary>
        /// OCR process is undertaking an OCR task.
        /// </summary>
        Processing,
    }
}
