/*
 * Keeps the premium items, looked up through the handler, beside a map from each item's internal
 * id to the transaction id of its purchase. It answers lookups in either direction.
 */
using System.Collections.Generic;
using JellyTools.Extensions;
using PirateKings.Assets.Scripts.Web_Service.ServerObjects;

namespace PirateKings.Assets.Scripts.Framework.Services.Billing
{
    /// <summary>
    /// The premium items on sale and the server's transaction id of each purchase started. Null,
    /// empty and unknown ids give null.
    /// </summary>
    public class PirateKingsShop
    {
        private readonly PremiumItemsHandler _premiumItemsHandler;
        private readonly IDictionary<string, string> _transactionIdsByInternalId;

        public PirateKingsShop(PremiumItemsHandler premiumItemsHandler)
        {
            _premiumItemsHandler = premiumItemsHandler;
            _transactionIdsByInternalId = new Dictionary<string, string>();
        }

        public PremiumItem GetPremiumItemByInternalId(string internalId)
        {
            return _premiumItemsHandler.GetPremiumItemByInternalId(internalId);
        }

        public void AddTransaction(string internalId, string transactionId)
        {
            // The indexer replaces an earlier transaction for the same internal id, so an item
            // holds one transaction id at a time; a null id throws.
            _transactionIdsByInternalId[internalId] = transactionId;
        }

        public string GetTransactionIdByInternalId(string internalId)
        {
            string transactionId;
            // After AddTransaction with cash_1 and tx-1001, this returns tx-1001 for cash_1 and
            // null for spins_1.
            if (internalId.IsNullOrEmpty() || !_transactionIdsByInternalId.TryGetValue(internalId, out transactionId))
            {
                return null;
            }
            return transactionId;
        }

        public string GetInternalIdByTransactionId(string transactionId)
        {
            if (transactionId.IsNullOrEmpty())
            {
                return null;
            }
            // The reverse lookup scans every entry; if two internal ids share a transaction id,
            // the first one the dictionary enumerates is returned.
            foreach (KeyValuePair<string, string> transaction in _transactionIdsByInternalId)
            {
                if (transaction.Value == transactionId)
                {
                    return transaction.Key;
                }
            }
            return null;
        }
    }
}
