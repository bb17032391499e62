/*
 * Enumerations for code type, byte order and the string encodings DataOutputStream can write.
 */
namespace test
{
    //代码类型
    public enum CodeType
    {
        MTK, 
        Java
    }

    public enum Endian
    {
        //32位，或者64位系统字节顺序。从左边的起始字节，向右边数字增大。80 88 的顺序存放。小对小，大对大，方便
        LittleEndian,
        BigEndian
    }

    //编码格式
    public enum EncodingEx
    {
        gb2312,
        unicode,
        utf8
    }

}
