// Stand-in for the client's ErrorDefined: the error texts by error id.
using System.Collections.Generic;

namespace Dalnoro
{
    public class ErrorDefined
    {
        private static ErrorDefined _instance;

        public static ErrorDefined GetInstance()
        {
            return _instance ?? (_instance = new ErrorDefined());
        }

        public Dictionary<int, string> titles = new Dictionary<int, string>();
        public Dictionary<int, string> details = new Dictionary<int, string>();

        public string GetSubTitle(string protocol, int errorId)
        {
            return titles.TryGetValue(errorId, out string title) ? title : protocol;
        }

        public string GetDetails(int errorId)
        {
            return details.TryGetValue(errorId, out string detail) ? detail : errorId.ToString();
        }
    }
}
