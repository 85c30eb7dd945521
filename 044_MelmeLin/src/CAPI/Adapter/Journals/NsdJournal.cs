/*
 * Exposes the session's NSD journal as common-layer EventNsdLog records. Each Status read and each
 * GetEnumerator call wraps the inherited m_Journal in a new object, so no status or enumerator
 * object is reused between calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Aladdin.CAPI.Environment;
using MelmeLin.Common.Tokens;
using Aladdin.CAPI.SCard.SF;
using EventNsdLog = MelmeLin.Common.Tokens.EventNsdLog;

namespace MelmeLin.CAPI.Adapter.Journals {
	internal class NsdJournal : BaseJournal<EventNsdLog, Aladdin.CAPI.SCard.SF.EventNsdLog> {
		public NsdJournal(TokenAdminSession session, TALEnvironment env) :
            base(session, env) { }

        public override IJournalStatus Status {
            get { return new NsdJournalStatus(m_Journal); }
        }

		public override IEnumerator<EventNsdLog> GetEnumerator() {
			IEnumerator<EventNsdLog> enumerator = new NsdJournalEnumerator(m_Journal);
			return enumerator;
		}

		public override IJournalEnumerator<EventNsdLog> GetEnumerator(JournalCursor cursor) {
			// A null cursor is rejected here, before any enumerator is built over m_Journal.
			if (null == cursor) {
				throw new ArgumentNullException("cursor");
			}
			return new NsdJournalEnumerator(cursor, m_Journal);
		}
	}
}
