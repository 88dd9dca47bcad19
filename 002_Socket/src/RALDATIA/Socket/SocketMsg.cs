/*
 * Message carried over the socket: an operation code, a second integer code, and an untyped
 * payload.
 */
using System;

namespace RALDATIA.Socket
{
    public class SocketMsg
    {
        public int OpCode { get; set; }
        public int SubCode { get; set; }
        public Object Value { get; set; }

        public SocketMsg()
        { }

        public SocketMsg(int opCode, int subCode, Object value)
        {
            this.OpCode = opCode;
            this.SubCode = subCode;
            this.Value = value;
        }
    }
}
