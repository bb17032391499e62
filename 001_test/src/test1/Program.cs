/*
 * Merges PNG files from five destination folders into one source folder, running handler once per
 * folder pair from Main. Each call deletes destination files whose MD5 matches a source file. It
 * moves the others, unless they are already named 1000 to 1999, into the source folder under
 * numbers counted on from 1000. Each old name is mapped to its matching or new name, and the map
 * is written to a binary file and printed. Because the source folder is listed afresh on each
 * call, files moved by earlier calls take part in later comparisons and numbering.
 */
using System;
using System.Linq;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Collections;
using test;

namespace test1
{
    class Program
    {
        //1000 开始是统计的新文件名
       
        static string srcWritePath1 = @".\bin\MapString1.bin";
        static string srcWritePath2 = @".\bin\MapString2.bin";
        static string srcWritePath3 = @".\bin\MapString3.bin";
        static string srcWritePath4 = @".\bin\MapString4.bin";
        static string srcWritePath5 = @".\bin\MapString5.bin";

        static string srcPath1 = @".\bin";
        static string dstPath1 = @".\bin1";
        static string dstPath2 = @".\bin2";
        static string dstPath3 = @".\bin3";
        static string dstPath4 = @".\bin4";
        static string dstPath5 = @".\bin5";

        

        static void Main(string[] args)
        {

            handler(srcPath1, dstPath1, srcWritePath1);
            handler(srcPath1, dstPath2, srcWritePath2);
            handler(srcPath1, dstPath3, srcWritePath3);
            handler(srcPath1, dstPath4, srcWritePath4);
            handler(srcPath1, dstPath5, srcWritePath5);
        }

        /// <param name="srcWritePath">最终生成的mapstring 的 路径</param>
        public static void handler(string srcPath, string dstPath, string srcWritePath)
        {
            Hashtable dataHash = new Hashtable();

            
            DirectoryInfo sDi = new DirectoryInfo(srcPath);
            FileInfo[] sfis = sDi.GetFiles("*.png");

            //去掉已经过滤过的文件
            DirectoryInfo dDi = new DirectoryInfo(dstPath);
            // A missing destination folder ends the call with no map file written or deleted.
            if (!dDi.Exists) 
            {
                return;
            }

            FileInfo[] dfis = dDi.GetFiles("*.png");
            int sDiCnt = 0;
            foreach (FileInfo sfi in sfis)
            {
                int name;
                // TryParse leaves 0 when the first four characters are not a number, so such names
                // fall outside 1000 to 1999; 1042.png parses as 1042, and 1042 / 1000 is 1.
                int.TryParse(sfi.Name.Substring(0, 4), out name);
                if ((name / 1000) == 1) 
                {
                    sDiCnt++;
                }
            }

            // 循环判断文件
            foreach (FileInfo dfi in dfis)
            {
                string md5 = GetMD5HashFromFile(dfi.FullName);
                bool isRepetition = false;

                foreach (FileInfo sfi in sfis)
                {
                    // 如果MD5相同,则重复文件
                    string md52 = GetMD5HashFromFile(sfi.FullName);
                    if (md52.Equals(md5))
                    {
                        dataHash.Add(Path.GetFileNameWithoutExtension(dfi.FullName), Path.GetFileNameWithoutExtension(sfi.FullName));
                        File.Delete(dfi.FullName);
                        isRepetition = true;
                        break;
                    }
                }
            }

            // 重新获取文件列表(已删除重复文件)
            dfis = dDi.GetFiles("*.png");

            // 对不重复的文件进行重命名,(不包括已经统计在里面的图片)
            foreach (FileInfo fi in dfis)
            {
                int name;
                int.TryParse(fi.Name.Substring(0, 4), out name);
                // Files whose names already start with a number from 1000 to 1999 stay in the
                // folder and are left out of the map. Others are moved under the next number.
                if ((name / 1000) != 1) 
                {
                    // Example: with 193 counted source files, the first file moved becomes 1193,
                    // and the count rises to 194 for the next one.
                    dataHash.Add(Path.GetFileNameWithoutExtension(fi.FullName), (1000 + sDiCnt).ToString());
                    string path = Path.GetFullPath(srcPath) + "\\" + (1000 + sDiCnt).ToString() + ".png";
                    //将 老的文件的路劲 .. \fa47a389227d0f26f3210df7dbc33116.png  转成 1193.png
                    sDiCnt++;
                    // Directory.Move also moves single files, and it throws if a file with the
                    // target name already exists.
                    Directory.Move(fi.FullName, path);
                }
                
            }

            //将统计结果输出到文件中
            StringBuilder str = new StringBuilder();
            if (File.Exists(srcWritePath))
            {
                File.Delete(srcWritePath);
            }
            DataOutputStream dos = new DataOutputStream(srcWritePath, true, EncodingEx.utf8); //writeutf 8

            // The file holds a big-endian four-byte count, then each pair as two strings, each
            // with a two-byte big-endian byte count before its UTF-8 bytes. Hashtable enumeration
            // order is not defined, so the order of the pairs can vary.
            dos.WriteInt(dataHash.Count);

            // 重命名
            foreach (DictionaryEntry dictionaryEntry in dataHash)
            {
                dos.WriteString((string)dictionaryEntry.Key);
                dos.WriteString((string)dictionaryEntry.Value);

                str.Append(dictionaryEntry.Key + @" ->" + dictionaryEntry.Value + " \r\n");
            }

            dos.Close();
            Console.WriteLine(str.ToString());
        }

        /// <summary>
        /// 获得文件的MD5码
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private static string GetMD5HashFromFile(string fileName)
        {
            try
            {
                FileStream file = new FileStream(fileName, System.IO.FileMode.Open);
                MD5 md5 = new MD5CryptoServiceProvider();
                byte[] retVal = md5.ComputeHash(file);
                file.Close();

                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < retVal.Length; i++)
                {
                    // Each of the 16 hash bytes becomes two lowercase hex digits, giving a
                    // 32-character string.
                    sb.Append(retVal[i].ToString("x2"));
                }
                return sb.ToString();
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as a plain Exception that carries only the original
                // message.
                throw new Exception("GetMD5HashFromFile() fail,error:" + ex.Message);
            }
        }
    }
}
