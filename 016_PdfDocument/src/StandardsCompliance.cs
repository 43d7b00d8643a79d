namespace PdfDocument
{
   /// <summary>
   /// Summary description for StandardsCompliance.
   /// </summary>
   public class StandardsCompliance
   {
      /// <summary>
      /// Create an instance of StandardsCompliance class
      /// </summary>
      public StandardsCompliance()
      {
      }
   }
}
