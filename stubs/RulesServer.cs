// Stand-in, not part of the program: replaces the maker's rules server, which can't be had here.
// It serves the rules file it is given, read anew on each request, to any GET on 127.0.0.1.
using System.IO;
using System.Net;

namespace QuaviTec.Stubs
{
    public sealed class RulesServer : LoopbackServer
    {
        private readonly string _rulesFile;

        public RulesServer(string rulesFile) { _rulesFile = rulesFile; }

        protected override void Handle(HttpListenerRequest request, HttpListenerResponse response)
        {
            Write(response, 200, File.ReadAllText(_rulesFile));
        }
    }
}
