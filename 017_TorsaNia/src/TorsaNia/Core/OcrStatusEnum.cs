namespace TorsaNia.Core
{
    /// <summary>
    /// Enumerates the OCR attempts and states 
    /// </summary>
    public enum OcrStatusEnum
    {
        /// <summary>
        /// Has not attempted an OCR 
        /// </summary>
        OcrFirstAttempt,
        /// <summary>
        /// Has attempted one OCR
        /// </summary>
        OcrSecondAttempt,
        /// <summary>
        /// Document has been OCR correctly
        /// </summary>
        OcrPassed,
        /// <summary>
        /// Document has been OCR correctly but the text was corrupted.
        /// </summary>
        OcrFailed,
        /// <summary>
        /// Document is be moved to the correct output location.
        /// </summary>
        OutputToFinalFile,
        /// <summary>
        /// Document has failed during image extraction.
        /// </summary>
        OcrImageExtractionFailed
    }
}
