/*
 * Holds an encryption strength, two passwords and eight permission flags, and turns an integer bit
 * mask into those flags. The parameterless constructor allows everything, with strength 0 and
 * empty passwords. The int constructor starts from all-denied through SetPermissions, then fixes
 * strength at 128 and leaves both passwords null. SetPermissions clears every flag before it reads
 * the mask, so each call replaces the earlier permissions rather than merging with them.
 */
namespace Welsavex.Pdf.Document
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
            AllowAll();
            EncryptionStrength = 0;
            UserPassword = "";
            OwnerPassword = "";
        }

        /// <summary>
        /// Strength ends at 128 whatever mask is passed, and both passwords stay null.
        /// </summary>
        public Security(int permissions)
        {
            SetPermissions(permissions);
            EncryptionStrength = 128;
        }

        public int EncryptionStrength
        {
            get { return _encryptionStrength; }
            set { _encryptionStrength = value; }
        }

        public string UserPassword
        {
            get { return _userPassword; }
            set { _userPassword = value; }
        }

        public string OwnerPassword
        {
            get { return _ownerPassword; }
            set { _ownerPassword = value; }
        }

        public bool ModifyContents
        {
            get { return _modifyContents; }
            set { _modifyContents = value; }
        }

        public bool Printing
        {
            get { return _printing; }
            set { _printing = value; }
        }

        public bool Copy
        {
            get { return _copy; }
            set { _copy = value; }
        }

        public bool ModifyAnnotations
        {
            get { return _modifyAnnotations; }
            set { _modifyAnnotations = value; }
        }

        public bool FillIn
        {
            get { return _fillIn; }
            set { _fillIn = value; }
        }

        public bool ScreenReaders
        {
            get { return _screenReaders; }
            set { _screenReaders = value; }
        }

        public bool Assembly
        {
            get { return _assembly; }
            set { _assembly = value; }
        }

        public bool DegradedPrinting
        {
            get { return _degradedPrinting; }
            set { _degradedPrinting = value; }
        }

        /// <summary>
        /// Writes the fields directly and leaves strength and passwords as they were.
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

        /// <summary>
        /// Example: 2068 (2048+16+4) turns on Printing, DegradedPrinting and Copy and sets strength
        /// to 128. A mask of 0 leaves all eight flags false and strength unchanged. Bits outside 4,
        /// 8, 16, 32, 256, 512, 1024 and 2048 are ignored.
        /// </summary>
        public void SetPermissions(int value)
        {
            DisallowAll();
            // Both 2048 and 4 must be set; 2048 alone leaves Printing false, and any mask that
            // passes also sets DegradedPrinting in the next test.
            if ((value & 2052) == 2052)
            {
                Printing = true;
            }

            if ((value & 4) == 4)
            {
                DegradedPrinting = true;
                // Only the 4, 1024, 512 and 256 tests raise strength to 128; the other bits leave
                // strength untouched.
                EncryptionStrength = 128;
            }

            if ((value & 8) == 8)
            {

                ModifyContents = true;
            }

            if ((value & 1024) == 1024)
            {
                Assembly = true;
                EncryptionStrength = 128;
            }

            if ((value & 16) == 16)
            {
                Copy = true;
            }

            if ((value & 512) == 512)
            {
                ScreenReaders = true;
                EncryptionStrength = 128;
            }

            if ((value & 32) == 32)
            {
                ModifyAnnotations = true;
            }

            if ((value & 256) == 256)
            {
                FillIn = true;
                EncryptionStrength = 128;
            }
        }
    }
}
