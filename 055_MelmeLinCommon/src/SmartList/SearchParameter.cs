/*
 * Carries a search string and an array of visible column names as a data contract; the constructor
 * fills both, and they stay settable afterwards.
 */
using System.Runtime.Serialization;

namespace MelmeLin.Common.SmartList
{
    [DataContract]
    public class SearchParameter : IVisibleColumnsSearchParam, ISearchTextParam, IEmptySearchParam
    {
        public SearchParameter(string searchString, string[] visibleColumns)
        {
            SearchString = searchString;
            VisibleColumns = visibleColumns;
        }

        [DataMember]
        public string SearchString { get; set; }

        [DataMember]
        public string[] VisibleColumns { get; set;  }
    }
}
