/*
 * Pairs an EnviromentIssueType with a text description, both set in the constructor and exposed
 * through read-only properties.
 */
using Aladdin.Logging;
using PostSharp.Aspects;

namespace Aladdin.CAPI
{
    public class EnviromentIssue
    {
        private EnviromentIssueType m_issueType;

        private string m_description;

        public EnviromentIssue(EnviromentIssueType issueType, string description)
        {
            m_issueType=issueType;
            m_description=description;
        }

        /// <summary>
        /// There are no setters, so an instance cannot change after it is built.
        /// </summary>
        public EnviromentIssueType IssueType
        {
            get { return m_issueType; }
        }

        public string Description
        {
            get { return m_description; }
        }       
    }
}
