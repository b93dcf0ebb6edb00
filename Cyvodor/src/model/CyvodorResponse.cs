/*
 * Result of a status check; on failure only Status and TransactionId are set.
 */
using System;

namespace Cyvodor.model
{
    public class CyvodorResponse
    {
        public CyvodorResponse()
        {

        }

        public String Status { get; set; }
        
        public String TransactionId { get; set; }

        public String AtomTxnId { get; set; }

        public String TxnDate { get; set; }
    }
}
