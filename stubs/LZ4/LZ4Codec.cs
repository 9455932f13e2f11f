// Stand-in for the lz4net codec that WorldSave calls, handing on to the K4os.Compression.LZ4 package.
using System.IO;

namespace LZ4
{
    public static class LZ4Codec
    {
        /// <summary>
        /// Compresses input into output and returns the number of bytes written.
        /// </summary>
        public static int Encode(byte[] input, int inputOffset, int inputLength, byte[] output, int outputOffset, int outputLength)
        {
            return K4os.Compression.LZ4.LZ4Codec.Encode(input, inputOffset, inputLength, output, outputOffset, outputLength);
        }

        /// <summary>
        /// Decompresses input into output and returns the number of bytes decoded; with
        /// knownOutputLength the result must be exactly outputLength bytes.
        /// </summary>
        public static int Decode(byte[] input, int inputOffset, int inputLength, byte[] output, int outputOffset, int outputLength, bool knownOutputLength)
        {
            int decoded = K4os.Compression.LZ4.LZ4Codec.Decode(input, inputOffset, inputLength, output, outputOffset, outputLength);
            if (decoded < 0 || (knownOutputLength && decoded != outputLength)) throw new InvalidDataException("LZ4 block is corrupt");
            return decoded;
        }
    }
}
