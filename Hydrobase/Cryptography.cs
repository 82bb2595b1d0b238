/*
 * Encrypts and decrypts strings, whole text files and every cell of one DataSet table with
 * Rijndael, using a key and IV taken from a hash of a passphrase. The key and IV live in two
 * instance fields that rijndael_KeyCreation fills. It must therefore run before rijndael_Encrypt
 * or rijndael_Decrypt, and each save method calls it first itself. The public Encrypt, Decrypt,
 * KeyCreation and Save* methods dispatch on a CryptograhyAlgorithm value to the rijndael_ methods.
 * A table save rewrites the rows in place, then writes the DataSet through hydrobaseADO.SaveTable,
 * records a timestamp with SaveTimeDateinfo and logs the table name; some overloads also copy the
 * result into a mirror folder. Most exceptions go to BaseClass.errorhandling and end as a null,
 * empty or skipped result.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Data;
using System.Security.Cryptography;
using System.Xml.Serialization;
using Hydrobase;


namespace Hydrobase
{
    public class Cryptography :hydrobaseADO
    {

        /// <summary>
        /// Only rijdael is acted on by the dispatching methods. Any other value makes Encrypt and
        /// Decrypt return null and leaves KeyCreation and the Save* methods doing nothing.
        /// </summary>
        public enum CryptograhyAlgorithm
        {
            rijdael=0,Custom
        }

        /// <summary>
        /// rijndael_KeyCreation tests only for SHA384, which selects the 48-byte SHA-384 hash; any
        /// other value takes its SHA-1 branch.
        /// </summary>
        public enum HashingAlogrithm
        {
            SHA1=0,SHA384
        }

        private hydrobaseADO hBaseClassado = new hydrobaseADO();
        /// <summary>
        /// 16-byte initialisation vector written by rijndael_KeyCreation, which matches the 128-bit
        /// block size that RijndaelManaged uses by default.
        /// </summary>
        private byte[] _IV;
        /// <summary>
        /// 24-byte key written by rijndael_KeyCreation, giving 192-bit Rijndael; it stays null
        /// until that method has run with a non-null passphrase.
        /// </summary>
        private byte [] Kleidi;

        /// <summary>
        /// A wrong passphrase rethrown by rijndael_Decrypt is caught here, so this method returns
        /// null for it and an empty string for a null value.
        /// </summary>
        public string Decrypt(string value, CryptograhyAlgorithm alg)
        {
            try
            {
                string returnvalue = null;
                if (alg == CryptograhyAlgorithm.rijdael)
                {
                    returnvalue = rijndael_Decrypt(value);
                }
                return returnvalue;
            }
            catch (Exception ex)
            {
                BaseClass.errorhandling(ex);
                return null;
            }
        }

        /// <summary>
        /// Returns null for any algorithm but rijdael, and also when rijndael_Encrypt fails.
        /// </summary>
        public string Encrypt(string value,
            CryptograhyAlgorithm alg
             )
        {
            try
            {
                string returnvalue = null;
                if (alg == CryptograhyAlgorithm.rijdael)
                {
                    returnvalue = rijndael_Encrypt(value);
                }

                return returnvalue;
            }
            catch (Exception ex)
            {
                BaseClass.errorhandling(ex);
                return null;
            }
        }

        /// <summary>
        /// Sets the key and IV that later Encrypt and Decrypt calls on this same instance use.
        /// </summary>
        public void KeyCreation(string passphrase, 
            HashingAlogrithm algorithm,
            CryptograhyAlgorithm alg
            )
        {
            try
            {
                if (alg == CryptograhyAlgorithm.rijdael)
                {
                    rijndael_KeyCreation(passphrase, algorithm);
                }
            }
            catch (Exception ex)
            {
                BaseClass.errorhandling(ex);
            }
        }
        /// <summary>
        /// value is the string that will be decrypted
        /// </summary>
        public string rijndael_Decrypt(string value)
        {
            try
            {

                // A null value is not decrypted and yields an empty string.
                if (value != null)
                {
                    CryptoStream cs = null;
                    RijndaelManaged dmanaged = new RijndaelManaged();
                    ICryptoTransform ict = null;
                    MemoryStream msDecrypt = null;

                    // Key and IV must equal those used at encryption, meaning the same passphrase
                    // and hash choice given to rijndael_KeyCreation.
                    dmanaged.IV = _IV;
                    dmanaged.Key = this.Kleidi;
                    ict = dmanaged.CreateDecryptor();
                    // Expects the Base64 text made by rijndael_Encrypt; text that is not valid
                    // Base64 throws FormatException, which the general catch turns into an empty
                    // string.
                    msDecrypt = new MemoryStream(Convert.FromBase64String(value));

                    cs = new CryptoStream(msDecrypt, ict, CryptoStreamMode.Read);

                    // Reading through the CryptoStream decrypts and strips the padding, and
                    // StreamReader turns the plaintext bytes back into text (UTF-8 by default, as
                    // used when encrypting).
                    StreamReader sr = new StreamReader(cs);

                    return sr.ReadToEnd();
                }
                else
                {
                    return "";
                }
            }
            // A wrong passphrase fails the padding check. The caller is told, so that a table is
            // not saved with every value emptied.
            catch (CryptographicException)
            {
                throw;
            }
            catch (Exception f)
            {
                BaseClass.errorhandling(f);
                return "";
            }
        }

        public string rijndael_Encrypt( string value)
        {
            try
            {
                if (value != null)
                {
                    CryptoStream cstream = null;

                    RijndaelManaged rmanaged = new RijndaelManaged();
                    ICryptoTransform ict = null;

                    MemoryStream msEncrypt = new MemoryStream();

                    rmanaged.Key = this.Kleidi;
                    rmanaged.IV = _IV;

                    ict = rmanaged.CreateEncryptor();

                    cstream = new CryptoStream(msEncrypt, ict, CryptoStreamMode.Write);
                    // The UTF-8 bytes are encrypted. For example, "abc" is 3 bytes, padded to one
                    // 16-byte block, which gives 24 Base64 characters.
                    byte[] msg = Encoding.UTF8.GetBytes(value);
                    cstream.Write(msg, 0, msg.Length);
                    // FlushFinalBlock writes the padded last block; without it the output would
                    // lack that block and could not be decrypted.
                    cstream.FlushFinalBlock();

                    // Base64 lets the ciphertext be stored as text in a table cell or a text file.
                    return Convert.ToBase64String(msEncrypt.ToArray());
                }
                else
                    return "-1";
            }
            catch (Exception f)
            {
                BaseClass.errorhandling(f);
                return null;
            }
        }

        /// <param name="algorithm">This parameter defines the algorithm that will be used to create the input IV,key parameters for rijndael algorithm</param>
        public void rijndael_KeyCreation(string passphrase,HashingAlogrithm algorithm)
        {
            try
            {
                // A null passphrase leaves _IV and Kleidi as they were, so any key set earlier
                // stays in use.
                if (passphrase != null)
                {
                    // New arrays on every call, so each call replaces the previous key and IV
                    // completely.
                    _IV = new byte[16];
                    Kleidi = new byte[24];

                    byte[] passphrasebytes = Encoding.UTF8.GetBytes(passphrase);
                    if (algorithm.Equals(HashingAlogrithm.SHA384))
                    {
                        SHA384Managed sha384 = new SHA384Managed();
                        sha384.ComputeHash(passphrasebytes);
                        byte[] sha = sha384.Hash;

                        // The first 24 of the 48 SHA-384 bytes become the key.
                        for (int i = 0; i < 24; i++)
                        {

                            Kleidi[i] = sha[i];
                        }

                        // The IV takes hash bytes 16 to 31, stored at IV positions 0 to 15 (index
                        // = i − 16).
                        for (int i = 16; i < 32; i++)
                        {
                            int index = 0;
                            index = i - 16;
                            _IV[index] = sha[i];
                        }
                    }
                    else
                    {
                        SHA1Managed sha1 = new SHA1Managed();
                        sha1.ComputeHash(passphrasebytes);
                        byte[] sha = sha1.Hash;

                        for (int i = 0; i < 24; i++)
                        {

                            Kleidi[i] = sha[i];
                        }

                        for (int i = 16; i < 32; i++)
                        {
                            int index = 0;
                            index = i - 16;
                            _IV[index] = sha[i];
                        }
                    }
                }
            }
            catch (Exception f)
            {
                BaseClass.errorhandling(f);
            }
        }

        /// <summary>
        /// Decrypts every cell of table tableindex in place and saves the DataSet to DEncrFileName.
        /// The grid argument only takes part in the entry condition.
        /// </summary>
        public void rijndael_SaveDecryptedDataTable(DataSet Dataset, string DEncrFileName,
            string passphrase, int tableindex, DataGridView grid, HashingAlogrithm algorithm)
        {
            try
            {
                hydrobaseADO localclass=new hydrobaseADO();
                if (DEncrFileName != null || passphrase != null || Dataset != null || grid != null)
                {
                    // Re-derives the key from this passphrase and algorithm, replacing any key
                    // this instance held.
                    rijndael_KeyCreation(passphrase, algorithm);
                   
                    for (int rowindex = 0; rowindex < Dataset.Tables[tableindex].Rows.Count; rowindex++)
                    {
                        // ItemArray returns a copy of the row's values, so the changed array has
                        // to be assigned back for the row to change.
                        object[] Itemarray = Dataset.Tables[tableindex].Rows[rowindex].ItemArray;
                        for (int i = 0; i < Itemarray.Length; i++)
                        {
                            // A CryptographicException from a wrong passphrase leaves the loop for
                            // the catch below, so nothing is saved. Rows already processed stay
                            // decrypted in the DataSet, and the failing row keeps its old values.
                            Itemarray[i] = rijndael_Decrypt(Convert.ToString(Itemarray[i]));
                        }
                        Dataset.Tables[tableindex].Rows[rowindex].ItemArray = Itemarray;
                    }
                    // The file is written only after every row has been decrypted.
                    localclass.SaveTable(Dataset, DEncrFileName, 0, "ΥδροΒάση(HydroBase)");
                    this.SaveTimeDateinfo(DEncrFileName);
                    if (Hydrobase.BaseClass.logman != null)
                    {
                        Hydrobase.BaseClass.logman.Info(string.Format("Decrypted Table {0}  ", Dataset.Tables[tableindex].TableName));
                    }

                }
            }
            catch (Exception e)
            {
                BaseClass.errorhandling(e);
            }
        }

        /// <summary>
        /// Same steps as the overload above; when enablemirror is set, it then copies the saved
        /// file into the mirror folder.
        /// </summary>
        public void rijndael_SaveDecryptedDataTable(DataSet Dataset, string DEncrFileName,
            string passphrase, int tableindex, DataGridView grid, HashingAlogrithm algorithm, bool enablemirror)
        {
            try
            {
                hydrobaseADO localclass = new hydrobaseADO();
                if (DEncrFileName != null || passphrase != null || Dataset != null || grid != null)
                {
                    rijndael_KeyCreation(passphrase, algorithm);

                    for (int rowindex = 0; rowindex < Dataset.Tables[tableindex].Rows.Count; rowindex++)
                    {
                        object[] Itemarray = Dataset.Tables[tableindex].Rows[rowindex].ItemArray;
                        for (int i = 0; i < Itemarray.Length; i++)
                        {
                            Itemarray[i] = rijndael_Decrypt(Convert.ToString(Itemarray[i]));
                        }
                        Dataset.Tables[tableindex].Rows[rowindex].ItemArray = Itemarray;
                    }
                    localclass.SaveTable(Dataset, DEncrFileName, 0, "ΥδροΒάση(HydroBase)");
                    this.SaveTimeDateinfo(DEncrFileName);
                    if (Hydrobase.BaseClass.logman != null)
                    {
                        Hydrobase.BaseClass.logman.Info(string.Format("Decrypted Table {0}  ", Dataset.Tables[tableindex].TableName));
                    }
                    if (enablemirror)
                    {
                        // The copy keeps the file name and overwrites a copy already there; it
                        // does not happen if any earlier step threw.
                        File.Copy(DEncrFileName, Path.Combine(MultyUser.GetDBMirroFolder(), Path.GetFileName(DEncrFileName)), true);
                    }

                }
            }
            catch (Exception e)
            {
                BaseClass.errorhandling(e);
            }
        }

        /// <summary>
        /// Treats the whole source file as one Base64 value, the form rijndael_SaveEncryptedFile
        /// writes, and writes its plaintext to DEncrFileName.
        /// </summary>
        public void rijndael_SaveDecryptedFile(string DEncrFileName,string OrigFileName, string passphrase, HashingAlogrithm alogrithm)
        {
            StreamWriter sw = null;
            StreamReader sr = null;
            try
            {
                if ( DEncrFileName != null || passphrase != null || OrigFileName != null)
                {
                    // The key has to come from the same passphrase and hash choice used when the
                    // file was encrypted.
                    rijndael_KeyCreation(passphrase, alogrithm);
                   
                    sw = new StreamWriter(DEncrFileName);
                    sr = new StreamReader(OrigFileName);
                    string readvalue = sr.ReadToEnd();
                    sw.Write(rijndael_Decrypt(readvalue));
                    sr.Close();
                    sw.Close();
                    sw.Dispose();
                    sr.Dispose();
                    // The timestamp is recorded only when both streams were read and written
                    // without an exception.
                    this.SaveTimeDateinfo(DEncrFileName);
                }
            }
            catch (Exception f)
            {
                BaseClass.errorhandling(f);
            }
            // A failed read or decrypt still closes both files.
            finally
            {
                if (sw != null) sw.Dispose();
                if (sr != null) sr.Dispose();
            }
        }

        /// <summary>
        /// Encrypts every cell of table tableindex in place and saves the DataSet to EncrFileName,
        /// so the in-memory table holds ciphertext afterwards.
        /// </summary>
        public void rijndael_SaveEncryptedDataTable(DataSet Dataset,string EncrFileName, 
            string passphrase, int tableindex, DataGridView grid, HashingAlogrithm algorithm)
        {
            try
            {
                hydrobaseADO localclass = new hydrobaseADO();
                if ( EncrFileName != null || passphrase != null || Dataset!=null)
                {
                  
                    rijndael_KeyCreation(passphrase, algorithm);
                    // The grid is handed to RemoveTableFromDataGrid before any row is rewritten.
                    if (grid != null)
                    {
                        localclass.RemoveTableFromDataGrid(grid);
                    }
                    for (int rowindex = 0; rowindex < Dataset.Tables[tableindex].Rows.Count; rowindex++)
                    {
                        object[] Itemarray = Dataset.Tables[tableindex].Rows[rowindex].ItemArray;
                        for (int i=0;i<Itemarray.Length;i++)
                        {
                           // Each cell is first turned into text and then into Base64, so every
                           // column of the table has to accept a string value.
                           Itemarray[i]= rijndael_Encrypt(Convert.ToString(Itemarray[i]));
                        }
                        // Assigning the array back is what changes the row, because ItemArray
                        // returned a copy.
                        Dataset.Tables[tableindex].Rows[rowindex].ItemArray=Itemarray;
                    }

                    // Saving happens once, after all rows are encrypted; an exception in the loop
                    // skips it.
                    localclass.SaveTable(Dataset, EncrFileName, 0, "ΥδροΒάση(HydroBase)");
                    this.SaveTimeDateinfo(EncrFileName);
                    if (Hydrobase.BaseClass.logman != null)
                    {
                        Hydrobase.BaseClass.logman.Info(string.Format("Envrypted Table {0}  ", Dataset.Tables[tableindex].TableName));
                    }
                 
                }
            }
            catch (Exception e)
            {
                BaseClass.errorhandling(e);
            }
        }

        /// <summary>
        /// Same steps as the overload above; when enablemirror is set, it then copies the encrypted
        /// file into the mirror folder, overwriting any file of that name.
        /// </summary>
        public void rijndael_SaveEncryptedDataTable(DataSet Dataset, string EncrFileName,
            string passphrase, int tableindex, DataGridView grid, HashingAlogrithm algorithm, bool enablemirror)
        {
            try
            {
                hydrobaseADO localclass = new hydrobaseADO();
                if (EncrFileName != null || passphrase != null || Dataset != null)
                {

                    rijndael_KeyCreation(passphrase, algorithm);
                    if (grid != null)
                    {
                        localclass.RemoveTableFromDataGrid(grid);
                    }
                    for (int rowindex = 0; rowindex < Dataset.Tables[tableindex].Rows.Count; rowindex++)
                    {
                        object[] Itemarray = Dataset.Tables[tableindex].Rows[rowindex].ItemArray;
                        for (int i = 0; i < Itemarray.Length; i++)
                        {
                            Itemarray[i] = rijndael_Encrypt(Convert.ToString(Itemarray[i]));
                        }
                        Dataset.Tables[tableindex].Rows[rowindex].ItemArray = Itemarray;
                    }

                    localclass.SaveTable(Dataset, EncrFileName, 0, "ΥδροΒάση(HydroBase)");
                    this.SaveTimeDateinfo(EncrFileName);
                    if (Hydrobase.BaseClass.logman != null)
                    {
                        Hydrobase.BaseClass.logman.Info(string.Format("Envrypted Table {0}  ", Dataset.Tables[tableindex].TableName));
                    }
                    if (enablemirror)
                    {
                        File.Copy(EncrFileName, Path.Combine(MultyUser.GetDBMirroFolder(),Path.GetFileName(EncrFileName)), true);
                    }

                }
            }
            catch (Exception e)
            {
                BaseClass.errorhandling(e);
            }
        }

        /// <summary>
        /// Encrypts the whole source text as one value and writes it to EncrFileName as a single
        /// Base64 string with no line breaks, which rijndael_SaveDecryptedFile reads back whole.
        /// </summary>
        public void rijndael_SaveEncryptedFile(string EncrFileName, string OrigFileName,
            string passphrase, HashingAlogrithm alogrithm)
        {
            StreamWriter sw = null;
            StreamReader sr = null;
            try
            {
                if (EncrFileName != null || passphrase != null || OrigFileName != null)
                {
                    rijndael_KeyCreation(passphrase, alogrithm);
                    
                    sw = new StreamWriter(EncrFileName);
                    sr = new StreamReader(OrigFileName);
                    string readvalue = sr.ReadToEnd();
                    sw.Write(rijndael_Encrypt(readvalue));
                    sr.Close();
                    sw.Close();
                    this.SaveTimeDateinfo(EncrFileName);
                }
            }
            catch (Exception f)
            {
                BaseClass.errorhandling(f);
            }
            // A failed read still closes both files.
            finally
            {
                if (sw != null) sw.Dispose();
                if (sr != null) sr.Dispose();
            }
        }

        /// <summary>
        /// Calls the overload without mirroring; the mirroring overloads can only be reached by
        /// calling them directly.
        /// </summary>
        public void SaveDecryptedDataTable(DataSet Dataset, string DEncrFileName, string passphrase,
          int tableindex, DataGridView grid, HashingAlogrithm algorithm, CryptograhyAlgorithm alg)
        {
            try
            {
                if (alg == CryptograhyAlgorithm.rijdael)
                {
                    rijndael_SaveDecryptedDataTable(Dataset, DEncrFileName, passphrase, tableindex, grid, algorithm);
                }
            }
            catch (Exception ex)
            {
                BaseClass.errorhandling(ex);
            }
        }

        /// <summary>
        /// Dispatches to rijndael_SaveDecryptedFile only for rijdael.
        /// </summary>
        public void SaveDecryptedFile(string DEncrFileName,
            string OrigFileName, string passphrase, HashingAlogrithm alogrithm, CryptograhyAlgorithm alg)
        {
            try
            {
                if(alg==CryptograhyAlgorithm.rijdael)
                {
                    rijndael_SaveDecryptedFile(DEncrFileName, OrigFileName, passphrase, alogrithm);
                }
            }
            catch (Exception ex)
            {
                BaseClass.errorhandling(ex);
            }
        }

        /// <summary>
        /// Calls the overload without mirroring, and only for rijdael.
        /// </summary>
        public void SaveEncryptedDataTable(DataSet Dataset, string EncrFileName, string passphrase,
            int tableindex, DataGridView grid, HashingAlogrithm algorithm, CryptograhyAlgorithm alg)
        {
            try
            {
                if (alg == CryptograhyAlgorithm.rijdael)
                {
                    rijndael_SaveEncryptedDataTable(Dataset, EncrFileName, passphrase, tableindex, grid, algorithm);
                }
            }
            catch (Exception ex)
            {
                BaseClass.errorhandling(ex);
            }
        }

        /// <summary>
        /// Dispatches to rijndael_SaveEncryptedFile only for rijdael.
        /// </summary>
        public void SaveEncryptedFile(string EncrFileName,
            string OrigFileName, string passphrase,HashingAlogrithm alogrithm, CryptograhyAlgorithm alg)
        {
            try
            {
                if (alg == CryptograhyAlgorithm.rijdael)
                {
                    rijndael_SaveEncryptedFile(EncrFileName, OrigFileName, passphrase, alogrithm);
                }
            }
            catch (Exception ex)
            {
                BaseClass.errorhandling(ex);
            }
        }
    }
}
