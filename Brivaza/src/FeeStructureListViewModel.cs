/*
 * Groups a month, fee name and fee amount as unchecked, settable strings.
 */
namespace Brivaza
{
    public class FeeStructureListViewModel
    {
        #region field properties
        public string Month { set; get; }
        #endregion

        #region other Properties
        /// <summary>
        /// Stored as text, so no numeric format or range is enforced.
        /// </summary>
        public string FeeAmount { set; get; }
        public string FeeName { set; get; }


        #endregion
    }
}
