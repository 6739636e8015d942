/*
 * Scrambles strings by XORing them with five fixed keys in turn and Base64-encoding the result,
 * and Decrypt undoes both steps. Both entry points run only when the caller passes a value equal
 * to the private access constant. Otherwise they log an error and return an empty string.
 */
using UnityEngine;

namespace PRIDALIN
{
    public static class StringEncryptEditor
    {
        #region Core Services
        private const string RJPROZKEY = "ACCESS_KEY_PLACEHOLDER";
        private static string[] mainkey = {
                              "MAIN_KEY_1_PLACEHOLDER",
                              "MAIN_KEY_2_PLACEHOLDER",
                              "MAIN_KEY_3_PLACEHOLDER",
                              "MAIN_KEY_4_PLACEHOLDER",
                              "MAIN_KEY_5_PLACEHOLDER"};
        #endregion
        #region XOR

        /// <summary>
        /// Repeats the key over the data: with a five-character input and a two-character key, the
        /// key indices run 0,1,0,1,0. XOR with the same key twice restores the input.
        /// </summary>
        private static string XOR(string data, string key)
        {
            var output = data.ToCharArray();
            int index = 0;
            for (int i = 0; i < output.Length; i++)
            {
                output[i] = ((char)(output[i] ^ key[index]));
                index++;
                if (index == key.Length)
                    index = 0;
            }
            return new string(output);
        }
        #endregion

        public static string Encrypt(this string data, string key)
        {
            if (key != RJPROZKEY)
            {
                Debug.LogError("You are not authorized to use this function : StringEncryptEditor.Encrypt");
                return string.Empty;
            }

            string encrypted = data;
            for (int i = 0; i < 5; i++)
            {
                encrypted = XOR(encrypted, mainkey[i]);

            }

            encrypted = StringExtended.EncodeTo64(encrypted);
            return encrypted;

        }

        public static string Decrypt(this string data, string key)
        {
            if (key != RJPROZKEY)
            {
                Debug.LogError("You are not authorized to use this function : StringEncryptEditor.Decrypt");
                return string.Empty;
            }

            string decoded = data;
            try
            {
                // If the input is not valid Base64, the error is swallowed and the raw input goes
                // on to the XOR passes.
                decoded = StringExtended.DecodeFrom64(decoded);
            }
            catch
            {
            }
            for (int i = 0; i < 5; i++)
            {
                // Keys are applied in reverse order, from the fifth to the first.
                decoded = XOR(decoded, mainkey[(4 - i)]);
            }
            return decoded;
        }


    }
}
