/*
 * Carries one student fee row between JSON and C# through Newtonsoft.Json: IDs and display names,
 * fee-kind flags, fine and discount settings, payment modes, totals, tax and audit fields. Each
 * property is bound by its JsonProperty attribute, so renaming a C# property leaves the JSON key
 * unchanged. The type has no logic, and every total arrives as sent. Flags are a mix of int and
 * bool, so each one must be tested using its declared type.
 */
using Newtonsoft.Json;
using System;

namespace Brivaza
{
    /// <summary>
    /// A missing JSON key leaves a property at its default: strings are null, numbers 0, bool flags
    /// false and DateTime fields DateTime.MinValue.
    /// </summary>
    public class FeesDetailsOfStudentsItem
    {
        /// <summary>
        /// IDs are strings and compare as text, so "7" and "07" are not equal.
        /// </summary>
        [JsonProperty("AcademicYearID")]
        public string AcademicYearID { get; set; }

        [JsonProperty("ClassID")]
        public string ClassID { get; set; }

        [JsonProperty("DivisionID")]
        public string DivisionID { get; set; }

        [JsonProperty("FeesID")]
        public string FeesID { get; set; }

        [JsonProperty("FeesCategoryID")]
        public string FeesCategoryID { get; set; }

        [JsonProperty("FeesTypeID")]
        public string FeesTypeID { get; set; }

        [JsonProperty("StudentID")]
        public string StudentID { get; set; }

        [JsonProperty("Dates")]
        public string Dates { get; set; }

        [JsonProperty("Month")]
        public string Month { get; set; }

        /// <summary>
        /// Amount is one of many double money fields, and sums of doubles can show small binary
        /// rounding errors.
        /// </summary>
        [JsonProperty("Amount")]
        public double Amount { get; set; }

        [JsonProperty("PayDate")]
        public string PayDate { get; set; }


        [JsonProperty("AcademicYearName")]
        public string AcademicYearName { get; set; }

        [JsonProperty("ClassName")]
        public string ClassName { get; set; }

        [JsonProperty("DivisionName")]
        public string DivisionName { get; set; }

        [JsonProperty("FeesName")]
        public string FeesName { get; set; }

        [JsonProperty("FeesCategoryName")]
        public string FeesCategoryName { get; set; }

        [JsonProperty("FeesTypeName")]
        public string FeesTypeName { get; set; }

        [JsonProperty("StudentName")]
        public string StudentName { get; set; }

        [JsonProperty("MonthInWords")]
        public string MonthInWords { get; set; }

        [JsonProperty("FeeAssigningID")]
        public string FeeAssigningID { get; set; }

        /// <summary>
        /// Flags such as IsIndividual are ints, so a test compares with a number, for example
        /// IsIndividual == 1. The bool flags further down use true and false instead.
        /// </summary>
        [JsonProperty("IsIndividual")]
        public int IsIndividual { get; set; }

        [JsonProperty("IsHostelFee")]
        public int IsHostelFee { get; set; }

        /// <summary>
        /// CreatedOn and ModifiedOn are non-nullable, so an absent key reads DateTime.MinValue and
        /// cannot be told apart from that date.
        /// </summary>
        [JsonProperty("CreatedOn")]
        public DateTime CreatedOn { get; set; }

        [JsonProperty("CreatedBy")]
        public string CreatedBy { get; set; }

        [JsonProperty("ModifiedOn")]
        public DateTime ModifiedOn { get; set; }

        [JsonProperty("ModifiedBy")]
        public string ModifiedBy { get; set; }

        [JsonProperty("IsMessFee")]
        public int IsMessFee { get; set; }

        [JsonProperty("IsBusFee")]
        public int IsBusFee { get; set; }

        [JsonProperty("IsExamFee")]
        public int IsExamFee { get; set; }

        [JsonProperty("IsGeneral")]
        public int IsGeneral { get; set; }

        [JsonProperty("IsDeleted")]
        public int IsDeleted { get; set; }

        [JsonProperty("SchoolID")]
        public string SchoolID { get; set; }

        [JsonProperty("SchoolName")]
        public string SchoolName { get; set; }

        [JsonProperty("Collectiontype")]
        public string Collectiontype { get; set; }

        [JsonProperty("FeeAmount")]
        public double FeeAmount { get; set; }

        /// <summary>
        /// Hasfine, FineMode, FineAmount, IncrementDays and IncrementAmount are held as sent; no
        /// fine is worked out in this type.
        /// </summary>
        [JsonProperty("Hasfine")]
        public int Hasfine { get; set; }

        [JsonProperty("FineMode")]
        public string FineMode { get; set; }

        [JsonProperty("FineAmount")]
        public double FineAmount { get; set; }

        [JsonProperty("IncrementDays")]
        public int IncrementDays { get; set; }

        [JsonProperty("IncrementAmount")]
        public double IncrementAmount { get; set; }

        [JsonProperty("IsAllMonths")]
        public int IsAllMonths { get; set; }

        [JsonProperty("HasDiscount")]
        public int HasDiscount { get; set; }

        [JsonProperty("DiscountID")]
        public string DiscountID { get; set; }

        [JsonProperty("DiscountType")]
        public string DiscountType { get; set; }

        [JsonProperty("DiscountAmount")]
        public double DiscountAmount { get; set; }

        [JsonProperty("AcceptScholarship")]
        public int AcceptScholarship { get; set; }

        [JsonProperty("IsRefundable")]
        public int IsRefundable { get; set; }

        [JsonProperty("Particular")]
        public string Particular { get; set; }

        /// <summary>
        /// FineAmountWithIncrement and TotalFeeWithAllFine are stored values only. Nothing here
        /// derives them from FeeAmount or the fine fields, so they may not equal a sum of those
        /// fields.
        /// </summary>
        [JsonProperty("FineAmountWithIncrement")]
        public double FineAmountWithIncrement { get; set; }

        [JsonProperty("TotalFeeWithAllFine")]
        public double TotalFeeWithAllFine { get; set; }
        [JsonProperty("Mode")]
        public string Mode { get; set; }
        /// <summary>
        /// The keys Particular and particular differ only in case. Newtonsoft.Json tries an exact
        /// name match first, so each key fills its own property and the two can hold different
        /// text.
        /// </summary>
        [JsonProperty("particular")]
        public string particular { get; set; }
        [JsonProperty("ParticularID")]
        public string ParticularID { get; set; }
        [JsonProperty("Dateofpay")]
        public string Dateofpay { get; set; }
        [JsonProperty("PaidAmount")]
        public double PaidAmount { get; set; }
        [JsonProperty("AdvanceAmount")]
        public double AdvanceAmount { get; set; }
        [JsonProperty("TotalAmount")]
        public double TotalAmount { get; set; }
        [JsonProperty("TotalPaidAmount")]
        public double TotalPaidAmount { get; set; }
        /// <summary>
        /// IsCash, IsCard, IsChequeDD and IsOnline are separate bools, and nothing here stops
        /// several from being true or all from being false.
        /// </summary>
        [JsonProperty("IsCash")]
        public bool IsCash { get; set; }
        [JsonProperty("IsCard")]
        public bool IsCard { get; set; }
        [JsonProperty("IsChequeDD")]
        public bool IsChequeDD { get; set; }
        [JsonProperty("IsOnline")]
        public bool IsOnline { get; set; }
        [JsonProperty("HasAdvance")]
        public bool HasAdvance { get; set; }
        /// <summary>
        /// IsDiscountApplied is an int, while IsMonthly beside it is a bool.
        /// </summary>
        [JsonProperty("IsDiscountApplied")]
        public int IsDiscountApplied { get; set; }
        [JsonProperty("CardDDChequeNumber")]
        public string CardDDChequeNumber { get; set; }
        [JsonProperty("ValidDate")]
        public string ValidDate { get; set; }
        [JsonProperty("RecieptNumber")]
        public string RecieptNumber { get; set; }
        [JsonProperty("DiscountName")]
        public string DiscountName { get; set; }
        [JsonProperty("IsMonthly")]
        public bool IsMonthly { get; set; }

        [JsonProperty("ScholarshipID")]
        public string ScholarshipID { get; set; }

        [JsonProperty("ScholarshipName")]
        public string ScholarshipName { get; set; }

        [JsonProperty("ScholarshipAmount")]
        public double ScholarshipAmount { get; set; }

        [JsonProperty("Priority")]
        public int Priority { get; set; }

        [JsonProperty("TotalDiscountAmount")]
        public double TotalDiscountAmount { get; set; }

        [JsonProperty("TotalScholarshipAmount")]
        public double TotalScholarshipAmount { get; set; }

        [JsonProperty("TotalAdvanceAmount")]
        public double TotalAdvanceAmount { get; set; }

        [JsonProperty("AlreadyPaied")]
        public double AlreadyPaied { get; set; }

        [JsonProperty("BalancePayable")]
        public double BalancePayable { get; set; }

        [JsonProperty("BalancePayable_BTax")]
        public double BalancePayable_BTax { get; set; }

        [JsonProperty("AdvancePaidAmount")]
        public double AdvancePaidAmount { get; set; }

        [JsonProperty("ChequeAmount")]
        public double ChequeAmount { get; set; }

        [JsonProperty("PaymentStatus")]
        public string PaymentStatus { get; set; }

        [JsonProperty("CollectionRemarks")]
        public string CollectionRemarks { get; set; }

        [JsonProperty("CancelRemark")]
        public string CancelRemark { get; set; }

        /// <summary>
        /// ManualDiscountAmount is the only nullable field and the only decimal. A JSON null or
        /// absent key leaves it null, which tells "not given" apart from zero. Convert it before
        /// mixing it with the double amounts.
        /// </summary>
        [JsonProperty("ManualDiscountAmount")]
        public decimal? ManualDiscountAmount { get; set; }

        [JsonProperty("ChequeBouseFine")]
        public double ChequeBouseFine { get; set; }

        [JsonProperty("FeeCollectionID")]
        public string FeeCollectionID { get; set; }

        [JsonProperty("RefundedAmt")]
        public double RefundedAmt { get; set; }

        [JsonProperty("InvoiceDate")]
        public DateTime InvoiceDate { get; set; }

        /// <summary>
        /// FeeCollectionDetailID is an int while FeeCollectionID is a string, so comparing them
        /// needs a conversion.
        /// </summary>
        [JsonProperty("FeeCollectionDetailID")]
        public int FeeCollectionDetailID { get; set; }

        [JsonProperty("DueDate")]
        public DateTime DueDate { get; set; }

        [JsonProperty("PaidDate")]
        public DateTime PaidDate { get; set; }

        [JsonProperty("TaxID")]
        public string TaxID { get; set; }

        [JsonProperty("TaxName")]
        public string TaxName { get; set; }

        [JsonProperty("TaxAmount")]
        public double TaxAmount { get; set; }

        /// <summary>
        /// Nothing here forces TaxAmount to zero when IsTaxApplied is false.
        /// </summary>
        [JsonProperty("IsTaxApplied")]
        public bool IsTaxApplied { get; set; }
    }
}
