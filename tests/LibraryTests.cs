/*
 * Writes values to temporary files through DataOutputStream, compares the exact bytes on disk, and
 * reads them back with DataInputStream. Every stream is closed before its file is read, and reads
 * follow the same order as the writes.
 */
using System.IO;
using System.Linq;
using test;
using Xunit;

namespace tests
{
    public class LibraryTests
    {
        /// <summary>
        /// Returns the whole file, so callers see the length prefix as well as the encoded text.
        /// </summary>
        static byte[] Written(bool isBigEndian, EncodingEx encoding, string str)
        {
            string file = Path.GetTempFileName();
            DataOutputStream dos = new DataOutputStream(file, isBigEndian, encoding);
            dos.WriteString(str);
            dos.Close();
            return File.ReadAllBytes(file);
        }

        [Fact]
        public void StringsAreWrittenInTheirOwnFormats()
        {
            // The count 0x00 0x05 is big-endian even in this little-endian stream, and it counts
            // bytes, not characters: two for "ab" plus three for the last character.
            Assert.Equal(new byte[] { 0x00, 0x05, 0x61, 0x62, 0xE4, 0xB8, 0xAD }, Written(false, EncodingEx.utf8, "ab中"));
            // The UTF-16 count stays little-endian in a big-endian stream.
            Assert.Equal(new byte[] { 0x03, 0x00, 0x61, 0x00, 0x62, 0x00, 0x2D, 0x4E }, Written(true, EncodingEx.unicode, "ab中"));

            string file = Path.GetTempFileName();
            // With no encoding passed, the expected bytes have no length prefix and end with a
            // zero byte.
            DataOutputStream dos = new DataOutputStream(file, true);
            dos.WriteString("中ab");
            dos.Close();
            Assert.Equal(new byte[] { 0xD6, 0xD0, 0x61, 0x62, 0x00 }, File.ReadAllBytes(file));
        }

        [Theory]
        [InlineData(false, new byte[] { 0xC8, 0x01, 0xFE, 0xFF, 0x78, 0x56, 0x34, 0x12 })]
        [InlineData(true, new byte[] { 0xC8, 0x01, 0xFF, 0xFE, 0x12, 0x34, 0x56, 0x78 })]
        public void NumbersAreWrittenAndReadBackInEitherByteOrder(bool isBigEndian, byte[] head)
        {
            string file = Path.GetTempFileName();
            DataOutputStream dos = new DataOutputStream(file, isBigEndian);
            // Only the first 8 bytes are compared on disk (byte, boolean, short, int); the last
            // two values are checked only by reading them back.
            dos.WriteByte(200);
            dos.WriteBoolean(true);
            dos.WriteShort(-2);
            dos.WriteInt(0x12345678);
            dos.WriteShort(0x1234);
            dos.WriteInt(-123456789);
            dos.Close();
            Assert.Equal(head, File.ReadAllBytes(file).Take(8));

            DataInputStream dis = new DataInputStream(file, isBigEndian);
            Assert.Equal(200, dis.ReadByte());
            Assert.True(dis.ReadBoolean());
            Assert.Equal(-2, dis.ReadShort());
            Assert.Equal(0x12345678, dis.ReadInt());
            Assert.Equal(0x1234, dis.ReadShort());
            Assert.Equal(-123456789, dis.ReadInt());
            dis.Close();
        }

        [Fact]
        public void WriteStreamAppendsAStreamThatCopiedTheFormat()
        {
            string firstFile = Path.GetTempFileName();
            string secondFile = Path.GetTempFileName();
            DataOutputStream first = new DataOutputStream(firstFile, true, EncodingEx.utf8);
            first.WriteInt(1);
            // This constructor copies first's byte order and encoding, so "a" is written with a
            // big-endian UTF-8 byte count.
            DataOutputStream second = new DataOutputStream(first, secondFile);
            second.WriteString("a");
            // The return value is the number of bytes appended from first, which is 4 for its
            // single int.
            Assert.Equal(4, second.writeStream(first));
            second.Close();
            first.Close();
            Assert.Equal(new byte[] { 0x00, 0x01, 0x61, 0x00, 0x00, 0x00, 0x01 }, File.ReadAllBytes(secondFile));
        }

        [Fact]
        public void ReaderSkipsReadsStringsAndGivesTheWholeSize()
        {
            string file = Path.GetTempFileName();
            File.WriteAllBytes(file, new byte[] { 0xEE, 0xEE, 0x02, 0x6F, 0x6B });
            DataInputStream dis = new DataInputStream(file, true);
            dis.SkipBytes(2);
            // Here the reader takes its count from the single byte 0x02, not from two bytes as the
            // writer produces.
            Assert.Equal("ok", dis.ReadString());
            // Available gives 5, the size of the whole file, even though every byte has already
            // been read.
            Assert.Equal(5, dis.Available());
            Assert.Throws<EndOfStreamException>(() => dis.SkipBytes(1));
            dis.Close();
        }
    }
}
