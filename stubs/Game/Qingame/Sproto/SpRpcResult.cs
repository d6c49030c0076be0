// Stand-in for Sproto's SpRpcResult: the answer to a request, or a pushed command, with its data.
namespace Qingame.Sproto
{
    public class SpRpcResult
    {
        public int Session;
        public SpProtocol Protocol;
        public SpObject Data;
        public int Error;

        public SpRpcResult(SpObject data, int error = 0)
        {
            Data = data;
            Error = error;
        }
    }
}
