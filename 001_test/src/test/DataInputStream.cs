/*
 * Reads primitive values from a file through a BinaryReader, which decodes little-endian data.
 * When the stream is opened as big-endian, shorts and ints are byte-swapped. The constructor opens
 * the file, it stays open until Close, and every read advances the same reader.
 */
using System.IO;
namespace test
{
    public class DataInputStream
    {
        private FileStream m_Fs;
        private BinaryReader m_Br;
        private bool m_IsBigEndian;
        private string m_FileName;
        private long m_FileLength;

        public DataInputStream(string fileName, bool isBigEndian)
        {
            m_Fs = new FileStream(fileName, FileMode.Open);
            m_Br = new BinaryReader(m_Fs);
            m_FileName = fileName;
            m_IsBigEndian = isBigEndian;

            FileInfo fi = new FileInfo(fileName);
            // The length is taken once here, so Available later reports the whole file size, not
            // the bytes still left to read.
            m_FileLength = fi.Length;
            fi = null;
        }

        public void Close()
        {
            m_Br.Close();
            m_Fs.Close();
            m_Br = null;
            m_Fs = null;
        }

        // 文件大小
        public long Available()
        {
            return m_FileLength;
        }


        public void SkipBytes(int bytes)
        {
            // Reads and discards one byte per step, so reading past the end throws
            // EndOfStreamException from the reader.
            for (int i = 0; i < bytes; i++)
            {
                m_Br.ReadByte();
            }
            
        }

        /// <summary>
        /// UTF8
        /// </summary>
        /// <returns></returns>
        public string ReadString()
        {
            return m_Br.ReadString();
        }

        public bool ReadBoolean()
        {
            return m_Br.ReadBoolean();
        }
        public byte ReadByte()
        {
            return m_Br.ReadByte();
        }

        /// <summary>
        /// READ short
        /// </summary>
        /// <returns></returns>
        public short ReadShort()
        {
            // For file bytes 12 34 the reader yields 0x3412, and the big-endian branch swaps the
            // two low bytes back to 0x1234.
            short iRead = m_Br.ReadInt16();
            if (m_IsBigEndian)
            {
                int iTemp = 0;
                iTemp |= (iRead & 0xff) << 8;
                iTemp |= (iRead & 0xff00) >> 8;
                return (short)iTemp;
            }
            else 
            {
                return iRead;
            }
        }

        /// <summary>
        /// Read int 
        /// </summary>
        /// <returns></returns>
        public int ReadInt()
        {
            // For file bytes 01 02 03 04 the reader yields 0x04030201, and the swap below rebuilds
            // 0x01020304.
            int iRead = m_Br.ReadInt32();
            
            if (m_IsBigEndian)
            {
                int byte0 = iRead & 0xff;
                int byte1 = (iRead >> 8) & 0xff;
                int byte2 = (iRead >> 16) & 0xff;
                int byte3 = (iRead >> 24) & 0xff;
                 
                return (byte0 << 24) + (byte1 << 16) + (byte2 << 8) + byte3;
            }
            else
            {
                return iRead;
            }

           
        }
    }
}
