/*
 * Copies the first realLength bytes of an array into a new array of exactly that length.
 */
using UnityEngine;

namespace Assets.Scripts.Steam
{
    public class ByteArrayConverter : MonoBehaviour {
        public static byte[] Trim(byte[] array, uint realLength)
        {
            byte[] result = new byte[realLength];

            for(int i = 0; i < realLength; i++)
            {
                result[i] = array[i];
            }

            return result;
        }
    }
}
