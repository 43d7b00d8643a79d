/*
 * Models PDF access rights as eight boolean flags, together with an encryption strength and two
 * passwords. The parameterless constructor grants every flag, sets strength to 0 and sets both
 * passwords to empty strings. The integer constructor clears all flags and then turns each one
 * back on when its bit pattern appears in the mask, and it ends with strength at 128.
 * SetPermissions always starts from DisallowAll, so each call replaces the earlier flags rather
 * than merging with them.
 */
namespace PdfDocument
{
   public class Security : ISecurity
   {
      private int _encryptionStrength;
      private string _userPassword;
      private string _ownerPassword;
      private bool _modifyContents;
      private bool _printing;
      private bool _copy;
      private bool _modifyAnnotations;
      private bool _fillIn;
      private bool _screenReaders;
      private bool _assembly;
      private bool _degradedPrinting;

      public Security()
      {
         // AllowAll touches only the flags, so the assignments after it set the remaining fields
         // independently.
         AllowAll();
         EncryptionStrength = 0;
         UserPassword = "";
         OwnerPassword = "";
      }

      /// <summary>
      /// Strength ends at 128 whatever the mask. Both passwords stay null because nothing on this
      /// path assigns them.
      /// </summary>
      public Security( int permissions )
      {
         SetPermissions( permissions );
         EncryptionStrength = 128;
      }

      #region Properties
      public int EncryptionStrength
      {
         get
         {
            return _encryptionStrength;
         }

         set
         {
            _encryptionStrength = value;
         }
      }

      public string UserPassword
      {
         get
         {
            return _userPassword;
         }

         set
         {
            _userPassword = value;
         }
      }

      public string OwnerPassword
      {
         get
         {
            return _ownerPassword;
         }

         set
         {
            _ownerPassword = value;
         }
      }

      public bool ModifyContents
      {
         get
         {
            return _modifyContents;
         }

         set
         {
            _modifyContents = value;
         }
      }

      public bool Printing
      {
         get
         {
            return _printing;
         }

         set
         {
            _printing = value;
         }
      }

      public bool Copy
      {
         get
         {
            return _copy;
         }

         set
         {
            _copy = value;
         }
      }

      public bool ModifyAnnotations
      {
         get
         {
            return _modifyAnnotations;
         }

         set
         {
            _modifyAnnotations = value;
         }
      }

      public bool FillIn
      {
         get
         {
            return _fillIn;
         }

         set
         {
            _fillIn = value;
         }
      }

      public bool ScreenReaders
      {
         get
         {
            return _screenReaders;
         }

         set
         {
            _screenReaders = value;
         }
      }

      public bool Assembly
      {
         get
         {
            return _assembly;
         }

         set
         {
            _assembly = value;
         }
      }

      public bool DegradedPrinting
      {
         get
         {
            return _degradedPrinting;
         }

         set
         {
            _degradedPrinting = value;
         }
      }
      #endregion

      /// <summary>
      /// Writes the fields directly and leaves strength and passwords unchanged.
      /// </summary>
      public void AllowAll()
      {
         _modifyContents = true;
         _printing = true;
         _copy = true;
         _modifyAnnotations = true;
         _fillIn = true;
         _screenReaders = true;
         _assembly = true;
         _degradedPrinting = true;
      }

      /// <summary>
      /// Private, so outside callers can clear flags only through SetPermissions. Strength and
      /// passwords are untouched.
      /// </summary>
      private void DisallowAll()
      {
         _modifyContents = false;
         _printing = false;
         _copy = false;
         _modifyAnnotations = false;
         _fillIn = false;
         _screenReaders = false;
         _assembly = false;
         _degradedPrinting = false;
      }

      public void SetPermissions( int value )
      {
         DisallowAll();

         // Both bits of 2052 must be present. A mask of 2048 fails, since 2048 & 2052 is 2048. A
         // mask of 2052 also passes the test for 4 below, so it sets DegradedPrinting as well as
         // Printing.
         if( ( 2052 & value ) == 2052 )
            Printing = true;

         if( ( 4 & value ) == 4 )
         {
            DegradedPrinting = true;
            // The tests for 4, 1024, 512 and 256 each raise strength to 128. A mask with none of
            // those bits leaves EncryptionStrength as it was, so calling this on a default
            // instance keeps 0.
            EncryptionStrength = 128;
         }

         // Flags are tested independently and in no required order. For example, a mask of 24 sets
         // ModifyContents (8) and Copy (16) and leaves the other flags false.
         if( ( 8 & value ) == 8 )
            ModifyContents = true;

         if( ( 1024 & value ) == 1024 )
         {
            Assembly = true;
            EncryptionStrength = 128;
         }

         if( ( 16 & value ) == 16 )
            Copy = true;

         if( ( 512 & value ) == 512 )
         {
            ScreenReaders = true;
            EncryptionStrength = 128;
         }

         if( ( 32 & value ) == 32 )
            ModifyAnnotations = true;

         // This is the last test. Any bits in the mask beyond those checked above are ignored.
         if( ( 256 & value ) == 256 )
         {
            FillIn = true;
            EncryptionStrength = 128;
         }
      }
   }
}
