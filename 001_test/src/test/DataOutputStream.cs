/*
 * Writes primitive values and strings to a file, byte-swapping shorts and ints when the stream is
 * set big-endian and encoding strings by the chosen encoding setting. Every constructor chains to
 * the one-argument constructor, which creates the file and replaces any existing one. The file
 * stays open until Close flushes and closes it. Scalar writes return the number of bytes written,
 * and writeStream appends another stream's whole content.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Diagnostics;

namespace test
{

    public class DataOutputStream
    {
        FileStream fs;
        BinaryWriter bw;

        bool isBigEndian;
        /// <summary>
        /// Stays at its default, gb2312, the first enum member, when only the one-argument
        /// constructor runs.
        /// </summary>
        EncodingEx encoding;

        string outputPath;

        #region ---- 构造函数
        public DataOutputStream(string file_name)
        {
            fs = new FileStream(file_name, FileMode.Create);
            bw = new BinaryWriter(fs);
            outputPath = Path.GetDirectoryName(file_name);
        }

        public DataOutputStream(string file_name,bool isBigEndian):this(file_name)
        {
            this.isBigEndian = isBigEndian;
            this.encoding = EncodingEx.gb2312;
        }

        public DataOutputStream(string file_name, bool isBigEndian, EncodingEx encoding): this(file_name)
        {
            this.isBigEndian = isBigEndian;
            this.encoding = encoding;
        }

        /// <summary>
        /// Copies only the byte order and encoding of dos, not its content; if dos is null, the
        /// defaults of the one-argument constructor stay.
        /// </summary>
        public DataOutputStream(DataOutputStream dos, string file_name) : this(file_name)
        {
            if (dos != null)
            {
                this.isBigEndian = dos.isBigEndian;
                this.encoding = dos.encoding;
            }
        }
        #endregion

        #region ---- 拼接文件
        /// <summary>
        /// 将另一个流的内容拼接到自己, 返回拼接的流长度
        /// </summary>
        /// <param name="dos"></param>
        public int writeStream(DataOutputStream dos)
        {
            // Rewinds dos's underlying stream to 0 and reads its full length, which leaves that
            // position at the end, so later writes to dos follow its existing content.
            BinaryReader br = new BinaryReader(dos.bw.BaseStream);
            br.BaseStream.Position = 0;
            byte[] temp = br.ReadBytes((int)dos.length);

            bw.Write(temp);

            return (int)dos.length;
        }
        #endregion

        #region ---- 关闭文件
        /// <summary>
        /// 写入缓冲数据并关闭文件
        /// </summary>
        public void Close()
        {
            // Flush comes before closing so buffered writer bytes reach the file; afterwards the
            // fields are null and any further call on this instance throws NullReferenceException.
            bw.Flush();
            bw.Close();
            fs.Close();
            bw = null;
            fs = null;
        }
        #endregion

        #region ---- 监测参数

        public long length
        {
            get
            {
                return bw.BaseStream.Length;
            }
        }

        public string OutputPath()
        {
            return outputPath; 
        }
        #endregion

        #region ---- 写int/bool/string 基本数据类型方法
        public int WriteByte(byte value)
        {
            bw.Write(value);
            return 1;
        }


        public int WriteShort(short value)
        {
            // With value 0x1234 the swap writes 0x3412, which the little-endian writer stores as
            // bytes 12 34, most significant byte first.
            if (isBigEndian)
            {
                int iTemp = 0;
                iTemp |= (value & 0xff) << 8;
                iTemp |= (value & 0xff00) >> 8;
                bw.Write((short)iTemp);
            }
            else
            {
                bw.Write(value);
            }
            

            return 2;
        }

        public int WriteInt(int value)
        {
            if (isBigEndian)
            {
                // Example: 0x01020304 is rebuilt as 0x04030201, which the writer stores as 01 02
                // 03 04.
                int byte0 = value & 0xFF;
                int byte1 = (value >> 8) & 0xFF;
                int byte2 = (value >> 16) & 0xFF;
                int byte3 = (value >> 24) & 0xFF;
                bw.Write((byte0 << 24) + (byte1 << 16) + (byte2 << 8) + byte3);
            }
            else
            {
                bw.Write(value);
            }
            return 4;
        }

        public int WriteBoolean(bool value)
        {
            bw.Write(value);
            return 1;
        }

        /// <summary>
        /// 自动判断是3种string里的那一种
        /// </summary>
        /// <param name="str"></param>
        public void WriteString(string str)
        {
            switch (encoding)
            {
                case EncodingEx.gb2312:
                    WriteString_GB2312(str);
                    break;

                case EncodingEx.unicode:
                    WriteString_Unicode(str);
                    break;

                case EncodingEx.utf8:
                    WriteString_UTF8(str);
                    break;
                    
                default:
                    Debug.Assert(false, "字符编码设置错误!");
                    break;
            }
        }

        /// <summary>
        /// 只能是gb2312
        /// </summary>
        /// <param name="str"></param>
        private void WriteString_GB2312(string str)
        {
            byte[] temp = Encoding.GetEncoding("gb2312").GetBytes(str);

            // The new array is one byte longer and zero-filled, so the string is written followed
            // by a single zero byte and with no length prefix.
            byte[] temp1 = new byte[temp.Length + 1];
            temp.CopyTo(temp1, 0);
            bw.Write(temp1);
        }

        private void WriteShort_BigEndian(short value)
        {
            int iTemp = 0;
            iTemp |= (value & 0xff) << 8;
            iTemp |= (value & 0xff00) >> 8;
            bw.Write((short)iTemp);
        }

        private void WriteString_UTF8(string str)
        {
            //使用utf8。首部有2字节表示字节数。
            byte[] temp = Encoding.UTF8.GetBytes(str);

            // The prefix counts encoded bytes, not characters: the string "é" gives a prefix of 2,
            // written as 00 02.
            WriteShort_BigEndian((short)temp.Length);
            for (int i = 0; i < temp.Length; i++)
            {
                bw.Write(temp[i]);
            }
        }

        /// <summary>
        /// 只能是UTF-16
        /// </summary>
        /// <param name="str"></param>
        private void WriteString_Unicode(string str)
        {
            // Here the prefix counts UTF-16 code units and is written little-endian by the writer
            // whatever isBigEndian says; the bytes that follow are UTF-16 little-endian, two per
            // unit.
            bw.Write((short)str.Length);
            byte[] temp = Encoding.Unicode.GetBytes(str);
            bw.Write(temp);
        }
        #endregion
    }
}
