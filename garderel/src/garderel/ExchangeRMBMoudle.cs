/*
 * Holds exchange records from notifies. Sync clears and refills the list, Update appends to it,
 * and both fire onExchangeRMBSync after the list changes.
 */
using garderel.pps;
using System.Collections.Generic;
using Util;

namespace garderel
{
    class ExchangeRMBMoudle : HSingleton<ExchangeRMBMoudle>, IModule
    {
        public void OnLogin()
        {
        }

        public void OnLogout()
        {
        }

        public void OnMainEnter()
        {
        }

        public void OnMainExit()
        {
        }

        public ParamActions onExchangeRMBSync = new ParamActions();

        public void Sync(ExchangeRMBRecordsNotify proto)
        {
            ExchangeRmbRecords.Clear();
            for (int i = 0; i < proto.records.Count; i++)
            {
                ExchangeRmbRecords.Add(proto.records[i]);
            }
            onExchangeRMBSync.Fire();
        }

        /// <summary>
        /// Records are appended without matching against existing ones, so the list grows with each
        /// update until the next Sync.
        /// </summary>
        public void Update(ExchangeRMBRecordsNotify proto)
        {
            for (int i = 0; i < proto.records.Count; i++)
            {
                ExchangeRmbRecords.Add(proto.records[i]);
            }
            onExchangeRMBSync.Fire();
        }

        public List<ExchangeRMBRecordsNotify.Record> ExchangeRmbRecords = new List<ExchangeRMBRecordsNotify.Record>();
    }
}
