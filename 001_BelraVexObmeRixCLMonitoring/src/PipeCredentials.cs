/*
 * Constants for a local named-pipe endpoint: the pipe name, the net.pipe base address and the
 * maximum message size.
 */
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Channels;

namespace BelraVex.ObmeRix.CLMonitoring
{
    class PipeCredentials
    {
        public const string PipeName = "PipeCLMonitoring";
        public const string PipeRoot = @"net.pipe://localhost/";
        public const long MaxMessageSize = 524288000;
    }
}
