/*
 * Int codes for how an OCR worker thread's event ended.
 */
namespace Definitions.Enums
{
    public enum OcrWorkerThreadEventOutcomeEnum : int
    {
        SUCCESS =0,
        FAILURE =1,
        TIMEOUT =2,
        EXCEPTION =3
    };
}
