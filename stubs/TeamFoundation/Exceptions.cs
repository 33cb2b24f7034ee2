// Stand-in for the TFS client library (stubs/): answers from the XML store named by TFS_STUB_DIR.
using System;

namespace Microsoft.TeamFoundation
{
    public class TeamFoundationServerUnauthorizedException : Exception
    {
        public TeamFoundationServerUnauthorizedException(string message) : base(message)
        {
        }
    }

    public class TeamFoundationServiceUnavailableException : Exception
    {
        public TeamFoundationServiceUnavailableException(string message) : base(message)
        {
        }
    }
}

namespace Microsoft.TeamFoundation.Common
{
    public class InvalidPathException : Exception
    {
        public InvalidPathException(string message) : base(message)
        {
        }
    }
}
