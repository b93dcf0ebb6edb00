/*
 * Carries one fee collection record as plain strings, with no validation or formatting.
 */
namespace Brivaza
{
    public class FeeCollectionListViewModel
    {
        #region Properties
        public string ReceiptNo { get; set; }
        public string ReceiptDate { get; set; }
        public string FeeName { get; set; }
        public string PaymentMode { get; set; }
        /// <summary>
        /// Kept as text, so any numeric parsing falls to callers.
        /// </summary>
        public string Amount { get; set; }
        #endregion
    }
}
