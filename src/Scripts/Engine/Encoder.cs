/*
 * Reversibly scrambles text: UTF-8 bytes are XORed with a repeating key built once in the static
 * constructor, then Base64-encoded. DecodeString undoes these steps in reverse order.
 */
using System;
using System.Text;

namespace Assets.Scripts.Engine
{
    public static class Encoder
    {
        static string _p1;
        static string _p2;
        static string _p3;
        static string _p4;
        static byte[] _pword;

        static Encoder()
        {
            _p1 = "i";
            _p2 = "like";
            _p3 = "star";
            _p4 = "crusade";
            _pword = Encoding.UTF8.GetBytes(_p3 + _p2 + _p1 + _p2 + _p3);

        }

        static byte SaltForIndex(int index)
        {
            // Byte i uses key byte i modulo the key length, so the key restarts at index 0 for
            // every string.
            return _pword[index % _pword.Length];
        }

        public static string EncodeString(string str)
        {
            var bytes = Encoding.UTF8.GetBytes(str);
            var result = new byte[bytes.Length];
            for (var i = 0; i < bytes.Length; i++)
            {
                result[i] = (byte)(bytes[i] ^ SaltForIndex(i));
            }
            return Convert.ToBase64String(result);
        }

        public static string DecodeString(string str)
        {
            var bytes = Convert.FromBase64String(str);
            for (var i = 0; i < bytes.Length; i++)
            {
                // XOR with the same key byte restores the original byte, so
                // DecodeString(EncodeString(s)) returns s.
                bytes[i] = (byte)(bytes[i] ^ SaltForIndex(i));
            }
            return Encoding.UTF8.GetString(bytes);
        }

        public static void AppendAllText(string path, string message)
        {
            try
            {
                // Writes one Base64 line per message; Base64 contains no newline, so each line can
                // be decoded on its own. Write errors are swallowed.
                System.IO.File.AppendAllText(path, EncodeString(message) + "\n");
            }
            catch (Exception)
            {
            }
        }
    }
}
