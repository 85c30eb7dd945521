/*
 * Exposes the session's secure journal as common-layer EventSecureLog records, with
 * EventSecureLog_3_5_3 as the base journal's second type argument. Every Status read and
 * GetEnumerator call wraps the inherited m_Journal in a new object, none reused between calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Aladdin.CAPI.Environment;
using MelmeLin.Common.Tokens;
using Aladdin.CAPI.SCard.SF;
using EventSecureLog = MelmeLin.Common.Tokens.EventSecureLog;

namespace MelmeLin.CAPI.Adapter.Journals {
	internal class SecureJournal : BaseJournal<EventSecureLog, EventSecureLog_3_5_3>
	{
		public SecureJournal(TokenAdminSession session, TALEnvironment env) :
			base(session, env) { }

        public override IJournalStatus Status {
            get { return new SecureJournalStatus(m_Journal); }
        }

		public override IEnumerator<EventSecureLog> GetEnumerator() {
			IEnumerator<EventSecureLog> enumerator =
					new SecureJournalEnumerator(m_Journal);
			return enumerator;
		}

		public override IJournalEnumerator<EventSecureLog> GetEnumerator(JournalCursor cursor) {
			// Null is refused up front, so the cursor-taking enumerator constructor always
			// receives a cursor.
			if (null == cursor) {
				throw new ArgumentNullException("cursor");
			}
			return new SecureJournalEnumerator(cursor, m_Journal);
		}
	}
}
