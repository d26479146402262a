/*
 * Wraps protobuf-net to turn a message into an in-memory stream and back.
 */
using System.IO;

namespace Partner.Common
{
    /// <summary>
    /// protobuf-net 序列化（与服务器交换的报文格式）
    /// </summary>
    public static class ProtoBufSerializer
    {
        /// <summary>
        /// 序列化到内存流，流的位置在开头；由调用方释放
        /// </summary>
        public static MemoryStream Serialize<T>(T t)
        {
            MemoryStream ms = new MemoryStream();
            ProtoBuf.Serializer.Serialize<T>(ms, t);
            // Rewinding lets the caller read or copy the message from its first byte without
            // seeking.
            ms.Position = 0;
            return ms;
        }

        /// <summary>
        /// 从流反序列化
        /// </summary>
        public static T Deserialize<T>(Stream stream)
        {
            return ProtoBuf.Serializer.Deserialize<T>(stream);
        }
    }
}
