/*
 * Works out which licence applies by loading a saved key and checking it against an MD5 hash of
 * its customer id and process count. GetKey starts from a trial key allowing one process and loads
 * the key file from the given folder. It then rebuilds the hash with GetHash and compares it byte
 * by byte with CompareHash. A mismatch or any error while loading or checking gives the trial
 * values instead.
 */
using System;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace TorsaNia.Core
{
    internal static class License
    {
        private static byte[] GetHash(string customerId, string numberOcrProcesses)
        {
            string hashString;
            byte[] data;
            byte[] result = null;

            // Any change to this sentence, or to how the count is written into it, changes every
            // hash, so keys stored earlier would no longer match.
            hashString = String.Format("Customer identified as {0} is licensed to run {1} concurrent OCR processes.", customerId, numberOcrProcesses);
            data = Encoding.ASCII.GetBytes(hashString);
            result = new MD5CryptoServiceProvider().ComputeHash(data);
            return result;
        }

        private static Boolean CompareHash(byte[] hash1, byte[] hash2)
        {
            Boolean result = false;

            // Arrays of different lengths never match; a null array throws here, and GetKey's
            // catch turns that into the trial key.
            if (hash1.Length == hash2.Length)
            {
                int count = 0;
                // Stops at the first differing byte, so count reaches the length only when all
                // bytes are equal; if two 16-byte hashes differ at index 3, count stops at 3 and
                // the result is false.
                while (count < hash1.Length && hash1[count] == hash2[count])
                {
                    count++;
                }
                if (count == hash1.Length)
                {
                    result = true;
                }
            }
            return result;
        }

        public static Key GetKey(string path)
        {
            Key key = new Key();
            key.CustomerId = "Trial";
            key.NumberConcurrentOcrs = 1;

            // The path is joined directly, so it must end with a separator: "C:\data\" gives
            // "C:\data\key.dat".
            string keyLoc = path + "key.dat";

            if (File.Exists(keyLoc))
            {
                try
                {
                    KeySerializer ks = new KeySerializer();
                    key = ks.DeSerializeObject(path + "key.dat");

                    byte[] localHashValue = key.HashValue;
                    // The count goes through ToString, so 5 enters the hashed sentence as "5".
                    byte[] generatedHashValue = GetHash(key.CustomerId, key.NumberConcurrentOcrs.ToString());

                    if (!CompareHash(localHashValue, generatedHashValue))
                    {
                        Console.WriteLine("Key mis-match!");
                        key.CustomerId = "Trial";
                        key.NumberConcurrentOcrs = 1;
                        key.HashValue = null;
                    }

                }
                catch (Exception)
                {
                    // A fresh key is built because the loaded key may already hold values from the
                    // file when the hash check throws.
                    key = new Key();
                    key.CustomerId = "Trial";
                    key.NumberConcurrentOcrs = 1;
                    key.HashValue = null;
                }
            }
            return key;
        }
    }

    internal class Key
    {
        private byte[] hashValue;
        private string customerId = "";
        private int numberConcurrentOcrs = 1;

        public Key()
        { }

        /// <summary>
        /// Reads the same three entry names that GetObjectData writes; if the names differ, loading
        /// throws and the trial key is used.
        /// </summary>
        public Key(SerializationInfo info, StreamingContext ctxt)
        {
            //The serialize objects - for this to work the variables you want to serialize 
            //must match the values that you pass in here
            customerId = (string)info.GetValue("CustomerID", typeof(string));
            numberConcurrentOcrs = (Int32)info.GetValue("NumberOcrProcesses", typeof(Int32));
            hashValue = (Byte[])info.GetValue("InstallationId", typeof(byte[]));
        }
        public string CustomerId
        {
            get { return customerId; }
            set { customerId = value; }
        }

        public int NumberConcurrentOcrs
        {
            get { return numberConcurrentOcrs; }
            set { numberConcurrentOcrs = value; }
        }

        public Byte[] HashValue
        {
            get { return hashValue; }
            set { hashValue = value; }
        }
        //Customise the serialization process
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("CustomerID", customerId);
            info.AddValue("NumberOcrProcesses", numberConcurrentOcrs);
            info.AddValue("InstallationId", HashValue);
        }
    }
}
