/*
 * Provides static helpers for DES encryption and decryption that round-trip through Base64, for
 * removing HTML tags and extra whitespace from text, and for running a two-parameter stored
 * procedure that reports its result through ref strings. Encrypt and Decrypt share the static
 * bytes array as both key and IV, so only a Decrypt that uses the same array can read Encrypt's
 * output.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.IO;

using System.Data.SqlClient;
using System.Data;
using System.Xml.Serialization;

namespace LoyaltyCard.Klase
{
    public class Funkcije
    {
        // global static byte variables
        private static byte[] bytes = Encoding.ASCII.GetBytes("KEY_HERE");
        private static byte[] bytesnum = Encoding.ASCII.GetBytes("00000000");

        // decrypt func
        public static string Decrypt(string cryptedString)
        {
            // Null and empty input both raise ArgumentNullException, and input that is not Base64
            // raises FormatException at the Convert call.
            if (String.IsNullOrEmpty(cryptedString))
            {
                throw new ArgumentNullException("The string which needs to be decrypted can not be null.");
            }

            DESCryptoServiceProvider cryptoProvider = new DESCryptoServiceProvider();
            MemoryStream memoryStream = new MemoryStream(Convert.FromBase64String(cryptedString));
            CryptoStream cryptoStream = new CryptoStream(memoryStream, cryptoProvider.CreateDecryptor(bytes, bytes), CryptoStreamMode.Read);
            // StreamReader decodes as UTF-8 by default, which matches the StreamWriter in Encrypt.
            // A wrong key or damaged data surfaces as a CryptographicException during ReadToEnd.
            StreamReader reader = new StreamReader(cryptoStream);

            return reader.ReadToEnd();
        }

        // encrypt func
        public static string Encrypt(string originalString)
        {
            if (String.IsNullOrEmpty(originalString))
            {
                throw new ArgumentNullException("The string which needs to be encrypted can not be null.");
            }

            DESCryptoServiceProvider cryptoProvider = new DESCryptoServiceProvider();
            MemoryStream memoryStream = new MemoryStream();
            CryptoStream cryptoStream = new CryptoStream(memoryStream, cryptoProvider.CreateEncryptor(bytes, bytes), CryptoStreamMode.Write);
            StreamWriter writer = new StreamWriter(cryptoStream);

            writer.Write(originalString);
            // The writer must flush before FlushFinalBlock so that all text reaches the cipher.
            // FlushFinalBlock then pads and emits the last block, and nothing can be written after
            // it.
            writer.Flush();
            cryptoStream.FlushFinalBlock();
            writer.Flush();

            // GetBuffer returns the whole internal buffer, which can be longer than the data, so
            // only Length bytes are encoded.
            return Convert.ToBase64String(memoryStream.GetBuffer(), 0, (int)memoryStream.Length);
        }
        public static string RemoveHtmlTags(string input)
        {
            // Null, empty or whitespace-only input is returned unchanged and untrimmed.
            if (string.IsNullOrWhiteSpace(input)) return input;

            // The lazy match removes each tag on its own. Because . does not match a newline, a
            // tag split across lines is left in place.
            string htmlTagPattern = "<.*?>";
            string lineAndTabPattern = "\r\n|\n|\t|&nbsp;";
            string extraSpacesPattern = @"\s+";

            var removeTags = System.Text.RegularExpressions.Regex.Replace(input, htmlTagPattern, string.Empty);
            var removeLineAndTabs = System.Text.RegularExpressions.Regex.Replace(removeTags, lineAndTabPattern, " ");
            // Example: "<p>Hi&nbsp;\n there</p>" becomes "Hi&nbsp;\n there", then "Hi   there",
            // then "Hi there".
            var removeExtraSpaces = System.Text.RegularExpressions.Regex.Replace(removeLineAndTabs, extraSpacesPattern, " ");

            return removeExtraSpaces.Trim();
        }

        public static void sp_PrenosSaNa_SSCC(SqlConnection konekcija, String procedura, String P1_l, String P1_v, String P2_l, String P2_v,
ref String parametar, ref String odgovor)
        {
            try
            {
                using SqlConnection konekcija1 = konekcija;
                SqlCommand cmd = new SqlCommand();
                cmd.CommandText = procedura;
                cmd.Parameters.AddWithValue(P1_l, P1_v);
                cmd.Parameters.AddWithValue(P2_l, P2_v);
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                cmd.Connection = konekcija1;
                konekcija1.Open();
                SqlDataReader dr = cmd.ExecuteReader();

                // Each row overwrites both outputs, so the last row wins. With no rows, both keep
                // the values the caller passed in. A result with fewer than two columns throws,
                // and the general catch reports it.
                while (dr.Read())
                {
                    parametar = dr[0].ToString();
                    odgovor = dr[1].ToString();

                }

                konekcija1.Close();
                konekcija1.Dispose();
            }

            catch (SqlException exj)
            {

                // Any failure sets parametar to "1" and puts the full exception text into odgovor
                // instead of throwing.
                parametar = "1";
                odgovor = "Greška SqlException: " + exj;
            }
            catch (Exception exj)
            {

                parametar = "1";
                odgovor = "Greška Exception: " + exj;
            }

        }
    }
}
