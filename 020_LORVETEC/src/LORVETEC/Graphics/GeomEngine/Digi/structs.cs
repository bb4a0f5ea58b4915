using System;
using System.IO;

namespace LORVETEC.Graphics.GeomEngine.Digi
{
    // *******************************************************************************************************
    // LPOINT3D struct.
    // Raw format point definition.
    // *******************************************************************************************************
    struct LPOINT3D
    {
        /// <summary>
        /// Point coordinates are stored as raw 32-bit integers in little-endian order, one after
        /// another.
        /// </summary>
        public int x;
        public int y;
        public int z;

        public static int SizeOf()
        {
            // The size on disk is three 4-byte integers, 12 bytes in total. This has to match the
            // order read in Serialize.
            return 12;
        }

        public void Initialize()
        {
            x = y = z = 0;
        }

        public void Serialize(BinaryReader oFreader)
        {
            x = oFreader.ReadInt32();
            y = oFreader.ReadInt32();
            z = oFreader.ReadInt32();
        }
    }

    // *******************************************************************************************************
    // TIPO_DAT struct.
    // Raw format feature type definition.
    // *******************************************************************************************************
    struct TIPO_DAT
    {
        public string tipo;
        public string cod;
        public short atr;
        public short npuntos;

        /// <summary>
        /// The size on disk is 2 (tipo) + 6 (cod) + 1 (unused) + 1 (atr) + 2 (npuntos) = 12 bytes.
        /// </summary>
        public static int SizeOf()
        {
            return 12;
        }

        public void Initialize()
        {
            tipo = cod = string.Empty;
            atr = npuntos = 0;
        }

        public void Serialize(BinaryReader oFreader)
        {
            tipo = System.ClassHelper.ToString(oFreader.ReadBytes(2));
            // cod uses the 6-byte encoding read by ReadBinInt32, which is exactly large enough for
            // the 6-byte binary form.
            cod = ReadBinInt32(oFreader, 6).ToString();
            // place holder byte
            oFreader.ReadByte();

            // ReadByte reads exactly one byte for any value, which keeps the 12-byte layout.
            atr = oFreader.ReadByte();
            npuntos = oFreader.ReadInt16();
        }

        // *******************************************************************************************************
        // storeIntToByte
        //
        // Stores an integer value in a field of n bytes as ascii text.
        // If the text does not fit in the field, the first byte is set to 126
        // and the 4 bytes of the integer follow, with 0 bytes replaced by a
        // terminator value that does not occur in them; the terminator is
        // written as the last byte.
        // *******************************************************************************************************
        public static void WriteBinInt32(BinaryWriter oFwriter, int value, int iBitFieldLength)
        {
           
                if (value != Int32.MinValue)
                {
                    // The decimal text includes any minus sign. For example, -12345 is 6
                    // characters, which still fits in a 6-byte field.
                    char[] digits = string.Format("{0}", value).ToCharArray();
                    if (digits.Length > iBitFieldLength)
                    {
                        // BitConverter gives the bytes in machine order, which is little-endian on
                        // Windows, and ReadBinInt32 decodes them with the same call.
                        byte[] bb = System.BitConverter.GetBytes(value);

                        byte b0 = bb[0];
                        byte b1 = bb[1];
                        byte b2 = bb[2];
                        byte b3 = bb[3];

                        // There are only four bytes, so a value not present among them is always
                        // found at 3 or below. For example, the bytes 00 01 02 03 give a
                        // terminator of 4.
                        byte terminator = 0;
                        // find a terminator value that does not occur in the bytes
                        for (; (b0 == terminator) || (b1 == terminator) || (b2 == terminator) || (b3 == terminator); terminator++) { }

                        // The binary form always takes 6 bytes, whatever the field length is: the
                        // marker, four bytes, and the terminator.
                        oFwriter.Write((byte)126);
                        oFwriter.Write(b0 == 0 ? terminator : b0);
                        oFwriter.Write(b1 == 0 ? terminator : b1);
                        oFwriter.Write(b2 == 0 ? terminator : b2);
                        oFwriter.Write(b3 == 0 ? terminator : b3);
                        oFwriter.Write(terminator);
                    }
                    else
                    {
                        // Each digit is written as one byte, and the field is padded with zero
                        // bytes up to the full length.
                        oFwriter.Write(digits);
                        for (int ii = digits.GetLength(0); ii < iBitFieldLength; ii++)
                            oFwriter.Write((byte)'\0');
                    }
                }
                else
                {
                    // Int32.MinValue is written as a field filled entirely with zero bytes.
                    for (int ii = 0; ii < iBitFieldLength; ii++)
                        oFwriter.Write((byte)'\0');
                }
            
        }

        public static int ReadBinInt32(BinaryReader oFreader, int iBitFieldLength)
        {
            return ReadBinInt32(oFreader.ReadBytes(iBitFieldLength));
        }

        // *******************************************************************************************************
        // If the value was stored in the old style it will be ascii string.
        // If the first byte is 126 the value is stored in binary, followed by the terminator byte.
        // *******************************************************************************************************
        public static int ReadBinInt32(byte[] bytes)
        {
            // A decimal text form never starts with 126, so this byte tells the two forms apart.
            // The binary form needs at least 6 bytes.
            if (bytes[0] == 126)
            {
                // Bytes equal to the terminator go back to the zeros they replaced, which reverses
                // the substitution done in WriteBinInt32.
                byte terminator = bytes[5];
                if (bytes[1] == terminator) bytes[1] = 0;
                if (bytes[2] == terminator) bytes[2] = 0;
                if (bytes[3] == terminator) bytes[3] = 0;
                if (bytes[4] == terminator) bytes[4] = 0;

               return  BitConverter.ToInt32(bytes, 1);
            }
            else return System.ClassHelper.ToInt32(System.ClassHelper.ToString(bytes));
        }
    }

    struct TIPO_MAX
    {
        public int xmin;
        public int ymin;
        public int zmin;

        public int xmax;
        public int ymax;
        public int zmax;

        public int xlib;
        public int ylib;
        public int zlib;

        /// <summary>
        /// Nine 4-byte integers: minimums, maximums and the lib values, read in that order, for 36
        /// bytes.
        /// </summary>
        public static int SizeOf()
        {
            return 36;
        }

        public void Initialize()
        {
            xmin = 0;
            ymin = 0;
            zmin = 0;

            xmax = 0;
            ymax = 0;
            zmax = 0;

            xlib = 0;
            ylib = 0;
            zlib = 0;
        }

        public void Serialize(BinaryReader oFreader)
        {
            xmin = oFreader.ReadInt32();
            ymin = oFreader.ReadInt32();
            zmin = oFreader.ReadInt32();

            xmax = oFreader.ReadInt32();
            ymax = oFreader.ReadInt32();
            zmax = oFreader.ReadInt32();

            xlib = oFreader.ReadInt32();
            ylib = oFreader.ReadInt32();
            zlib = oFreader.ReadInt32();
        }
    }
}
