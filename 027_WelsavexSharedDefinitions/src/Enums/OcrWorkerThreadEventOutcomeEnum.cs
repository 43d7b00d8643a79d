/*
 * Result codes for one OCR worker thread event: success, failure, timeout or exception.
 */
namespace Welsavex.Shared.Definitions.Enums
{
    public enum OcrWorkerThreadEventOutcomeEnum
    {
        SUCCESS = 0,
        FAILURE = 1,
        TIMEOUT = 2,
        EXCEPTION = 3
    }
}
