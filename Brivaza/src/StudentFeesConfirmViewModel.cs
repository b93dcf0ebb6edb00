namespace Brivaza
{
    /// <summary>
    /// One fee row of FeeOnlineConfirmationPage; every value is display text with its caption
    /// already in front (e.g. "Fine : 50").
    /// </summary>
    public class StudentFeesConfirmViewModel
    {
        public string FeesName { get; set; }
        public string DueDate { get; set; }
        public string Amount { get; set; }
        public string Fine { get; set; }
        public string TotalAmount { get; set; }
        public string Tax { get; set; }
        public string Discount { get; set; }
        public string Scholarship { get; set; }
        public string AlreadyPaid { get; set; }
        public string Payable { get; set; }
    }
}
