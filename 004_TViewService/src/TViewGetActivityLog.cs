using System;
using System.IO;
using System.Linq;

namespace TViewService
{
    /// <summary>
    /// The lines of the service log that users' sessions wrote (every line but the service's own, session 0).
    /// </summary>
    [Serializable]
    public class TViewGetActivityLog : TViewClientRequest
    {
        internal override TViewServerResponse Process()
        {
            TViewActivityLog response = new TViewActivityLog { SessionId = SessionId };
            using (StreamReader reader = new StreamReader(new FileStream(LogService.Instance.LogFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                response.lines = reader.ReadToEnd().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries)
                    .Where(line => line.Length > 20 && line[20] == '[' && !line.Substring(20).StartsWith("[0]")).ToList();
            return response;
        }
    }
}
