using TubeContracts.Configuration;
using TubeContracts.Enums;
using TubeSystem.Objects;

namespace TubeSystem.Workflow
{
    /// <summary>
    /// One source of roll tickets: a named folder (a UNC path or a local path) of a given kind.
    /// IsLocalPress marks the press this machine belongs to; at most one source is that.
    /// </summary>
    public class RollTicketSourceInfo : IRollTicketSourceInfo
    {
        private string m_UNCPath;
        private NetworkNode m_Node;

        public RollTicketSourceInfo(string name, string uncPath, SourceKind sourceKind, bool isLocalPress)
        {
            Name = name;
            UNCPath = uncPath;
            SourceKind = sourceKind;
            IsLocalPress = isLocalPress;
        }

        /// <summary>
        /// For reading a stored source.
        /// </summary>
        private RollTicketSourceInfo()
        {
        }

        public string Name { get; private set; }

        public SourceKind SourceKind { get; private set; }

        public bool IsLocalPress { get; private set; }

        /// <summary>
        /// The sources a press writes its roll tickets to.
        /// </summary>
        public bool IsPress => SourceKind == SourceKind.Press || SourceKind == SourceKind.LocalPress;

        public string UNCPath
        {
            get { return m_UNCPath; }
            set
            {
                m_UNCPath = value;
                m_Node = null;
            }
        }

        /// <summary>
        /// UNCPath with its host name replaced by the host's IP address (see NetworkNode);
        /// resolved on first use and again after UNCPath changes.
        /// </summary>
        public string UNCIPPath
        {
            get
            {
                if (m_Node == null)
                {
                    m_Node = new NetworkNode(UNCPath ?? string.Empty);
                }
                return m_Node.UNCIPPath;
            }
        }

        public override string ToString()
        {
            return $"{Name} ({UNCPath})";
        }
    }
}
