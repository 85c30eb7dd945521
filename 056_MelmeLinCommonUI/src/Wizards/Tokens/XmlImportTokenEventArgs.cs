/*
 * Plain event data for XML token import: kind, exception, model, global id, message.
 */
using System;

namespace MelmeLin.Common.UI.Wizards.Tokens
{
	public class XmlImportTokenEventArgs : EventArgs 
	{
		public XmlImportTokenEventType EventType;
		public Exception Exception;
		public string Model;
		public string GlobalId;
		public string Message;
	}
}
