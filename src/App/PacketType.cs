namespace App
{
    public enum PacketType : byte
    {
        /// <summary>
        /// Zero is reserved as Undefined, so a default or unset byte reads as neither direction.
        /// </summary>
        Undefined = 0,

        /// <summary>
        /// '客户端'向'服务端'发送的数据包类型
        /// </summary>
        ClientToServer,

        /// <summary>
        /// '服务端'向'客户端'发送的数据包类型
        /// </summary>
        ServerToClient,
    }
}
