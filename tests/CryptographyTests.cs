/*
 * Checks the Cryptography class. Text round trips with a key that KeyCreation derives from a
 * passphrase hashed with SHA1 or SHA384, and data tables and whole files are written encrypted and
 * read back decrypted. Each Encrypt, Decrypt and save call names the algorithm again rather than
 * relying on the key setup.
 */
using System.Data;
using System.IO;
using Hydrobase;
using Xunit;

public class CryptographyTests
{
    [Theory]
    [InlineData(Cryptography.HashingAlogrithm.SHA1)]
    [InlineData(Cryptography.HashingAlogrithm.SHA384)]
    public void TextIsEncryptedAndDecryptedWithThePassphrase(Cryptography.HashingAlogrithm hash)
    {
        Cryptography crypto = new Cryptography();
        // KeyCreation must run before Encrypt and Decrypt, which use the key it leaves on this
        // instance.
        crypto.KeyCreation("river secret", hash, Cryptography.CryptograhyAlgorithm.rijdael);
        // Non-ASCII text checks that characters outside ASCII survive the round trip.
        string secret = crypto.Encrypt("Ύδωρ water", Cryptography.CryptograhyAlgorithm.rijdael);
        Assert.NotEqual("Ύδωρ water", secret);
        Assert.Equal("Ύδωρ water", crypto.Decrypt(secret, Cryptography.CryptograhyAlgorithm.rijdael));

        Cryptography other = new Cryptography();
        other.KeyCreation("other secret", hash, Cryptography.CryptograhyAlgorithm.rijdael);
        // A key made from another passphrase gives back text other than the original instead of
        // recovering it.
        Assert.NotEqual("Ύδωρ water", other.Decrypt(secret, Cryptography.CryptograhyAlgorithm.rijdael));
    }

    [Fact]
    public void TableAndFileAreSavedEncryptedAndBackDecrypted()
    {
        Cryptography crypto = new Cryptography();
        string dir = TestFolder.Create();
        string plain = Path.Combine(dir, "wells.hbt");
        crypto.TableCreation(plain, new[] { "_.id", "name" }, "Tests");
        DataSet set = new DataSet();
        crypto.AttachDataBaseinDataSet(set, plain);
        // A newly created table already holds one row, which is overwritten here with the values
        // to protect.
        set.Tables[0].Rows[0].ItemArray = new object[] { "1", "Spring" };

        // The encrypted table takes the library's extension for SHA384 tables, matching the hash
        // passed to the save.
        string encrypted = Path.Combine(dir, "wells" + BaseClass.defualt_encryptedtableextensionwithSha384);
        crypto.SaveEncryptedDataTable(set, encrypted, "pass", 0, null, Cryptography.HashingAlogrithm.SHA384, Cryptography.CryptograhyAlgorithm.rijdael);
        Assert.DoesNotContain("Spring", File.ReadAllText(encrypted));

        DataSet loaded = new DataSet();
        crypto.AttachDataBaseinDataSet(loaded, encrypted);
        string decrypted = Path.Combine(dir, "wells2.hbt");
        // The save with a wrong passphrase comes first, and the correct save to the same path must
        // still succeed afterwards, since the assertion reads only that second result.
        crypto.SaveDecryptedDataTable(loaded, decrypted, "wrong", 0, null, Cryptography.HashingAlogrithm.SHA384, Cryptography.CryptograhyAlgorithm.rijdael);
        crypto.SaveDecryptedDataTable(loaded, decrypted, "pass", 0, null, Cryptography.HashingAlogrithm.SHA384, Cryptography.CryptograhyAlgorithm.rijdael);
        DataSet back = new DataSet();
        crypto.AttachDataBaseinDataSet(back, decrypted);
        // A loaded table is named after its file, so the decrypted copy is found as wells2.
        Assert.Equal("Spring", back.Tables["wells2"].Rows[0]["name"]);

        string encryptedFile = Path.Combine(dir, "wells.enc");
        string decryptedFile = Path.Combine(dir, "wells.dec");
        crypto.SaveEncryptedFile(encryptedFile, plain, "pass", Cryptography.HashingAlogrithm.SHA1, Cryptography.CryptograhyAlgorithm.rijdael);
        crypto.SaveDecryptedFile(decryptedFile, encryptedFile, "pass", Cryptography.HashingAlogrithm.SHA1, Cryptography.CryptograhyAlgorithm.rijdael);
        // The whole-file pair works on raw file text, so the encrypted file must differ from the
        // plain one while the decrypted file matches it exactly.
        Assert.NotEqual(File.ReadAllText(plain), File.ReadAllText(encryptedFile));
        Assert.Equal(File.ReadAllText(plain), File.ReadAllText(decryptedFile));
    }
}
