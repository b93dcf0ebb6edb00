// Stand-in for the servers the Brivaza app talks to, on one address: the school's web API (/Student/..., this file),
// the school site (/api/FileUploadApp, /Uploads/...), the Cyvodor payment gateway (/cyvodor/epi/fts..., /mobilesdk/param)
// and the live-class server (/bigbluebutton/api/..., room page at /) in Services.cs.
// Data comes from seed.json next to the binary (or --data FILE); what is posted is kept in memory while it runs.
// Start: dotnet run --project stubs/SchoolServer -- --urls http://127.0.0.1:5080
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SchoolServer;

var builder = WebApplication.CreateBuilder(args);
if (string.IsNullOrEmpty(builder.Configuration["urls"]))
    builder.WebHost.UseUrls("http://127.0.0.1:5080");
var app = builder.Build();
var db = JObject.Parse(File.ReadAllText(builder.Configuration["data"] ?? Path.Combine(AppContext.BaseDirectory, "seed.json")));

IEnumerable<JObject> T(string table) => db[table].Children<JObject>();
bool Eq(JToken t, string v) => string.Equals((string)t, v, StringComparison.OrdinalIgnoreCase);
JObject Pick(JObject o, params string[] keys) => new JObject(keys.Select(k => new JProperty(k, o[k]?.DeepClone())));
JArray Arr(IEnumerable<JToken> items) => new JArray(items);
JObject Student(string id) => T("students").FirstOrDefault(s => Eq(s["StudentID"], id));

// Each /Student/{name} answers GET and POST (query and form fields alike), checks the firm code and answers
// { success, message, results }; a handler returns the results, or a Fail for an error.
void Api(string name, Func<Args, HttpContext, object> handler)
{
    app.MapMethods("/Student/" + name, new[] { "GET", "POST" }, async (HttpContext c) =>
    {
        var p = new Args();
        foreach (var q in c.Request.Query) p[q.Key] = q.Value.ToString();
        if (c.Request.HasFormContentType)
            foreach (var f in await c.Request.ReadFormAsync()) p[f.Key] = f.Value.ToString();
        object ret;
        lock (db)
        {
            if (name != "GetSchool" && !T("schools").Any(s => Eq(s["FirmCode"], p["firm_url"])))
                ret = new Fail("Unknown firm code");
            else
                ret = handler(p, c);
        }
        var body = ret is Fail fail ? new { success = false, message = fail.Message, results = fail.Results }
                                    : new { success = true, message = "", results = ret };
        return Results.Content(JsonConvert.SerializeObject(body), "application/json");
    });
}

Api("GetSchool", (p, c) =>
{
    var s = T("schools").FirstOrDefault(x => Eq(x["FirmCode"], p["firmurl"]) && !(bool)x["IsDeleted"]);
    if (s == null)
        return new Fail("Cant find any school for this firm url", new JArray());
    var r = Pick(s, "Code", "EmailID", "ImagePath", "IsDeleted", "Mobile", "SchoolName", "WebSite", "Location", "FirmCode", "FirmUrl", "SchoolID");
    if (string.IsNullOrEmpty((string)r["FirmUrl"]))
        r["FirmUrl"] = c.Request.Scheme + "://" + c.Request.Host;
    return new JArray(r);
});

Api("IsUserExist", (p, c) =>
{
    var u = T("users").FirstOrDefault(x => Eq(x["FirmCode"], p["firm_url"]) && (string)x["UserName"] == p["username"]
                                           && (string)x["Password"] == p["password"] && !(bool)x["IsDeleted"]);
    if (u == null)
        return new Fail("Incorrect username or password");
    var students = T("students").Where(s => Eq(s["ParentID"], (string)u["UserID"]) || Eq(s["StudentID"], (string)u["UserID"])).Select(s =>
    {
        var d = (JObject)s.DeepClone();
        string year = (string)s["AcademicYearID"];
        d["StudentAttendances"] = Arr(T("attendance").Where(a => Eq(a["StudentID"], (string)s["StudentID"]) && Eq(a["AcademicYearID"], year))
            .Select(a => Pick(a, "Date", "ForeNoon", "AfterNoon")));
        d["studentHolidays"] = Arr(T("holidays").Where(h => Eq(h["AcademicYearID"], year)).Select(h => Pick(h, "HolidayID", "HolidayName", "FromDate")));
        var tt = T("timetables").FirstOrDefault(t => Eq(t["ClassID"], (string)s["ClassID"]) && Eq(t["DivisionID"], (string)s["DivisionID"]));
        d["studentTimetable"] = tt == null ? null : new JObject
        {
            ["Days"] = tt["Days"], ["TimeTableID"] = tt["TimeTableID"],
            ["TimeTableDetailsBySyllabus"] = Arr(tt["Periods"].Children<JObject>().Select(x =>
            {
                var r = Pick(x, "DayType", "Period", "SubjStaffId", "StaffName", "Subject");
                r["TimeTableID"] = tt["TimeTableID"];
                return r;
            }))
        };
        d["studentSubjects"] = Arr(T("subjects").Where(x => Eq(x["ClassID"], (string)s["ClassID"]))
            .Select(x => Pick(x, "SubjectName", "SubjectID", "IsHeadSubject", "IsOptionalSubject", "SubjectCode", "OrderLevel")));
        return d;
    });
    return new JObject
    {
        ["loginTable"] = Pick(u, "IsAdmin", "UserID", "SchoolID", "IsStaff", "IsStudent", "IsParent", "IsDriver", "IsDeleted", "IsAlumni", "IsHostel", "Role"),
        ["studentDetails"] = Arr(students),
        ["academicYears"] = Arr(T("academicYears").Select(y => Pick(y, "AcademicYearID", "AcademicYearName", "StartDate", "EndDate", "IsDeleted", "IsCurrent"))),
        ["events"] = Arr(T("events").Select(e => Pick(e, "EventID", "Title", "Fromdate", "EventName", "Todate")))
    };
});

Api("GenerateExamReport", (p, c) =>
{
    var s = Student(p["StudentID"]);
    if (s == null)
        return new Fail("Unknown student");
    int report = int.TryParse(p["ReportID"], out var r) ? r : 1;
    var exams = T("exams").Where(e => Eq(e["AcademicYearID"], p["AcademicYearID"])).ToList();
    // The report kinds narrow by what they are given: CA and grade book by term, category and exam, termwise by term
    // and category, final by category; a value that names nothing in the data does not narrow.
    foreach (var key in report == 3 ? new[] { "ExamCategoryID" } : report == 2 ? new[] { "TermID", "ExamCategoryID" } : new[] { "TermID", "ExamCategoryID", "ExamID" })
        if (exams.Any(e => Eq(e[key], p[key])))
            exams = exams.Where(e => Eq(e[key], p[key])).ToList();
    string[] kinds = { "Continuous Assessment Report", "Termwise Report", "Final Report", "Grade Book" };
    var year = T("academicYears").FirstOrDefault(y => Eq(y["AcademicYearID"], p["AcademicYearID"]));
    var lines = new List<string>
    {
        (string)T("schools").First(x => Eq(x["FirmCode"], p["firm_url"]))["SchoolName"],
        kinds[Math.Clamp(report, 1, 4) - 1] + " - " + (string)year?["AcademicYearName"],
        "Student: " + s["FirstName"] + " " + s["LastName"] + "   Admission No: " + s["AdmissionNumber"],
        "Class: " + s["Class"] + " " + s["Division"] + "   Roll No: " + s["RollNo"],
        ""
    };
    foreach (var e in exams)
    {
        var marks = T("marks").Where(m => Eq(m["StudentID"], p["StudentID"]) && Eq(m["ExamID"], (string)e["ExamID"])).ToList();
        if (marks.Count == 0)
            continue;
        string term = (string)T("examTerms").FirstOrDefault(t => Eq(t["TermID"], (string)e["TermID"]))?["TermName"];
        string cat = (string)T("examCategories").FirstOrDefault(t => Eq(t["ExamCategoryID"], (string)e["ExamCategoryID"]))?["ExamCategoryName"];
        lines.Add(e["ExamName"] + " (" + term + ", " + cat + ")");
        lines.AddRange(marks.Select(m => "    " + m["Subject"] + ": " + m["Marks"] + " / " + m["MaxMarks"]));
        lines.Add("    Total: " + marks.Sum(m => (decimal)m["Marks"]) + " / " + marks.Sum(m => (decimal)m["MaxMarks"]));
        lines.Add("");
    }
    if (lines.Count == 5)
        lines.Add("No marks recorded.");
    return Pdf.Make(lines);
});

Api("GetFeeCollectionByStudent", (p, c) =>
{
    var s = Student(p["StudentID"]);
    return Arr(T("feePayments").Where(f => Eq(f["StudentID"], p["StudentID"]) && Eq(f["AcademicYearID"], p["AcademicYearID"])).Select(f =>
    {
        var r = Pick(f, "PaidDate", "RecieptNumber", "IsCash", "IsCard", "IsDDCheque", "PaidAmount", "FeesID", "FeesName");
        r["FirstName"] = s?["FirstName"];
        r["AdmissionNo"] = s?["AdmissionNumber"];
        r["ClassName"] = s == null ? null : s["Class"] + " " + s["Division"];
        return r;
    }));
});

Api("GetFeeStructureByStudent", (p, c) =>
    Arr(T("feeDues").Where(f => Eq(f["StudentID"], p["StudentID"]) && Eq(f["AcademicYearID"], p["AcademicYearID"]))
        .OrderBy(f => (DateTime)f["DueDate"])
        .Select(f => new JObject { ["Month"] = f["MonthInWords"], ["Month1"] = f["Month"], ["FeesName"] = f["FeesName"], ["Amount"] = f["Amount"] })));

Api("GetNews", (p, c) =>
{
    string flag = p["roletypeid"] switch { "2" => "IsStaff", "3" => "IsStudent", "4" => "IsParent", _ => null };
    return Arr(T("news").Where(n => !(bool)n["Isdeleted"] && (DateTime)n["ExpireOn"] >= DateTime.Now && (flag == null || (bool)n[flag]))
        .OrderBy(n => (int)n["Priority"])
        .Select(n => Pick(n, "Heading", "Subheading", "News", "ExpireOn", "Priority", "Isdeleted", "IsStaff", "IsStudent", "IsParent", "CreatedOn", "UserID", "IsSeen")));
});

Api("GetClassDivisionByUserIdAndRoleTypeId", (p, c) =>
{
    var staff = T("staff").FirstOrDefault(x => Eq(x["UserID"], p["userid"]));
    return Arr(T("classes").Where(k => Eq(k["AcademicYearID"], p["academic_year_id"])
            && (p["roletypeid"] == "1" || staff != null && staff["Classes"].Any(x => Eq(x["ClassID"], (string)k["ClassID"]) && Eq(x["DivisionID"], (string)k["DivisionID"]))))
        .Select(k =>
        {
            var r = Pick(k, "ClassID", "ClassName", "DivisionID", "DivisionName", "SchoolLevelName");
            r["StudentCount"] = T("students").Count(s => Eq(s["ClassID"], (string)k["ClassID"]) && Eq(s["DivisionID"], (string)k["DivisionID"]) && Eq(s["AcademicYearID"], (string)k["AcademicYearID"]));
            return r;
        }));
});

Api("GetStudentList", (p, c) =>
{
    if (!DateTime.TryParseExact(p["AttendenceDate"], new[] { "d/MM/yyyy", "d/M/yyyy", "dd/MM/yyyy" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out var date))
        return new Fail("AttendenceDate must be d/MM/yyyy");
    return Arr(T("students").Where(s => Eq(s["AcademicYearID"], p["AcademicYearID"]) && Eq(s["ClassID"], p["ClassID"]) && Eq(s["DivisionID"], p["DivisionID"]))
        .OrderBy(s => int.TryParse((string)s["RollNo"], out var n) ? n : 0).Select(s =>
        {
            var a = T("attendance").FirstOrDefault(x => Eq(x["StudentID"], (string)s["StudentID"]) && ((DateTime)x["Date"]).Date == date);
            return new JObject
            {
                ["StudentAttendanceID"] = a == null ? "0" : s["StudentID"] + "-" + date.ToString("yyyyMMdd"),
                ["AcademicYearID"] = p["AcademicYearID"], ["ClassID"] = p["ClassID"], ["DivisionID"] = p["DivisionID"],
                ["AttendanceDate"] = date, ["StudentID"] = s["StudentID"],
                ["FullName"] = string.Join(" ", new[] { (string)s["FirstName"], (string)s["MiddleName"], (string)s["LastName"] }.Where(x => !string.IsNullOrEmpty(x))),
                ["IsForenoon"] = a == null || (bool)a["ForeNoon"], ["IsAfternoon"] = a == null || (bool)a["AfterNoon"],
                ["RollNo"] = s["RollNo"], ["alreadymarked"] = a != null, ["StudentImageID"] = s["StudentImageID"]
            };
        }));
});

// Fees: a due is one fee of one month; its balance is amount + fine (when not paid in full by the due date, once it has
// passed) + tax - discount - scholarship - paid.
JObject FeeRow(JObject d)
{
    double amount = (double)d["Amount"], tax = (double)d["TaxAmount"], discount = (double)d["DiscountAmount"], scholarship = (double)d["ScholarshipAmount"];
    double paid = T("feePayments").Where(f => Eq(f["DueID"], (string)d["DueID"])).Sum(f => (double)f["PaidAmount"]);
    double paidInTime = T("feePayments").Where(f => Eq(f["DueID"], (string)d["DueID"]) && (DateTime)f["PaidDate"] <= ((DateTime)d["DueDate"]).AddDays(1)).Sum(f => (double)f["PaidAmount"]);
    double fine = (DateTime)d["DueDate"] < DateTime.Today && paidInTime < amount + tax - discount - scholarship ? (double)d["FineAmount"] : 0;
    double balance = amount + fine + tax - discount - scholarship - paid;
    var r = Pick(d, "AcademicYearID", "StudentID", "FeesID", "FeesName", "Month", "MonthInWords", "DueDate", "Amount", "FineAmount", "TaxAmount", "DiscountAmount", "ScholarshipAmount");
    r["Dates"] = ((DateTime)d["DueDate"]).ToString("dd/MM/yyyy");
    r["FeeAmount"] = amount;
    r["Hasfine"] = fine > 0 ? 1 : 0;
    r["FineAmountWithIncrement"] = fine;
    r["TotalFeeWithAllFine"] = amount + fine;
    r["IsTaxApplied"] = tax > 0;
    r["AlreadyPaied"] = paid;
    r["TotalPaidAmount"] = paid;
    r["BalancePayable"] = balance;
    r["BalancePayable_BTax"] = balance - tax;
    r["Particular"] = d["FeesName"];
    return r;
}
List<JObject> Dues(Args p, bool uptoThisMonth) => T("feeDues")
    .Where(d => Eq(d["StudentID"], p["StudentID"]) && Eq(d["AcademicYearID"], p["AcademicYearID"])
                && (!uptoThisMonth || (DateTime)d["DueDate"] < new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(1)))
    .Where(d => (double)FeeRow(d)["BalancePayable"] > 0).OrderBy(d => (DateTime)d["DueDate"]).ToList();

Api("GetFeesDetailsOfStudents", (p, c) =>
{
    string year = (string)T("academicYears").FirstOrDefault(y => Eq(y["AcademicYearID"], p["AcademicYearID"]))?["AcademicYearName"];
    if (c.Request.Method == "GET")
    {
        // The particulars to choose from, grouped the way the fee mode says.
        Func<JObject, string> key, name;
        switch (p["Mode"])
        {
            case "StudentFeeWise": case "StudentFeeWiseCurrentMonth": key = d => (string)d["FeesID"]; name = d => (string)d["FeesName"]; break;
            case "StudentFeeMonthWise": case "StudentFeeCurrentMonth": key = d => (string)d["Month"]; name = d => (string)d["MonthInWords"]; break;
            case "StudentFeeYearWise": key = d => (string)d["AcademicYearID"]; name = d => year; break;
            case "Termly": key = d => (string)d["TermID"]; name = d => (string)d["TermName"]; break;
            default: return new Fail("Unknown fee mode");
        }
        return Arr(Dues(p, p["Mode"].EndsWith("CurrentMonth")).GroupBy(key).Select(g => new JObject
        {
            ["particular"] = name(g.First()), ["ParticularID"] = g.Key, ["Mode"] = p["Mode"], ["FeesName"] = name(g.First()),
            ["AcademicYearID"] = p["AcademicYearID"], ["AcademicYearName"] = year, ["StudentID"] = p["StudentID"],
            ["Amount"] = g.Sum(d => (double)FeeRow(d)["BalancePayable"])
        }));
    }
    // POST: the fees of the chosen particulars (ParticularID0.., Mode0..), in the confirmation page's mode.
    var ids = p.Where(kv => kv.Key.StartsWith("ParticularID", StringComparison.OrdinalIgnoreCase)).Select(kv => kv.Value).ToList();
    bool thisMonth = p.Any(kv => kv.Key.StartsWith("Mode", StringComparison.OrdinalIgnoreCase) && kv.Value.EndsWith("CurrentMonth"));
    Func<JObject, bool> chosen = p["Mode"] switch
    {
        "Fee" => d => ids.Contains((string)d["FeesID"]),
        "Month" => d => ids.Contains((string)d["Month"]),
        "Year" => d => ids.Contains((string)d["AcademicYearID"]),
        "TermlyFees" => d => ids.Contains((string)d["TermID"]),
        _ => d => new[] { "FeesID", "Month", "AcademicYearID", "TermID" }.Any(k => ids.Contains((string)d[k]))
    };
    return Arr(Dues(p, thisMonth).Where(chosen).Select(FeeRow));
});

Api("GetFeeBalanceAdvanceAmount", (p, c) =>
    Arr(T("feeAccounts").Where(a => Eq(a["StudentID"], p["StudentID"]) && Eq(a["AcademicYearID"], p["AcademicYearID"]))
        .Select(a => Pick(a, "StudentID", "AcademicYearID", "ChequeBouseFine", "AdvancePaidAmount"))));

Api("GetCircularByStudentID", (p, c) =>
    Arr(T("circulars").Where(x => Eq(x["AcademicYearID"], p["academic_year_id"]) && Eq(x["ClassID"], p["class_id"]) && !(bool)x["IsDeleted"])
        .OrderByDescending(x => (DateTime)x["CreatedOn"])
        .Select(x => Pick(x, "CircularMasterID", "Title", "Circular", "Link", "AcademicYearID", "ClassID", "SchoolID", "IsDeleted", "CreatedBy", "ModifiedBy", "CreatedOn", "ModifiedOn"))));

// Assignments: type 1 homework, 2 activity, 3 project; each kind has its own names for the same fields.
foreach (var (type, kind) in new[] { ("1", "Homework"), ("2", "Activity"), ("3", "Project") })
{
    string idName = type == "1" ? "HWMasterID" : kind + "MasterID";
    Api("GetAssignment" + kind, (p, c) =>
        Arr(T("assignments").Where(a => Eq(a["Type"], type) && Eq(a["AcademicYearID"], p["AcademicYearID"]) && Eq(a["ClassID"], p["ClassID"]) && Eq(a["DivisionID"], p["DivisionID"]))
            .OrderByDescending(a => (DateTime)a["ModifiedOn"]).Select(a =>
            {
                var subs = T("submissions").Where(s => Eq(s["Type"], type) && Eq(s["MasterID"], (string)a["MasterID"]) && Eq(s["StudentID"], p["StudentID"])).ToList();
                var r = Pick(a, "SubjectID", "ModifiedBy", "ModifiedOn", "Title", "Link");
                r[idName] = a["MasterID"];
                r[kind] = a["Text"];
                r["Status"] = subs.Count > 0 ? "Submitted" : "Not Done";
                r[kind + "AttachDetails"] = Arr(a["Attachments"].Select(f => new JObject { [idName] = a["MasterID"], ["AttachmentPath"] = f }));
                r["Student" + kind + "AttachMasters"] = Arr(subs.Select(s =>
                {
                    var m = Pick(s, "Description", "Comments", "MarkORGrade", "Remarks");
                    m["Student" + kind + "AttachDetails"] = new JArray(new JObject { ["AttachmentPath"] = s["AttachmentPath"] });
                    return m;
                }));
                return r;
            })));
}

Api("SaveStudentHomeWork", (p, c) =>
{
    if (!T("assignments").Any(a => Eq(a["Type"], p["Type"]) && Eq(a["MasterID"], p["MasterID"])) || Student(p["StudentID"]) == null)
        return new Fail("Unknown assignment or student");
    foreach (var old in T("submissions").Where(s => Eq(s["Type"], p["Type"]) && Eq(s["MasterID"], p["MasterID"]) && Eq(s["StudentID"], p["StudentID"])).ToList())
        old.Remove();
    ((JArray)db["submissions"]).Add(new JObject
    {
        ["Type"] = p["Type"], ["MasterID"] = p["MasterID"], ["StudentID"] = p["StudentID"], ["AcademicYearID"] = p["AcademicYearID"],
        ["Description"] = p["Description"], ["Comments"] = p["Comments"], ["MarkORGrade"] = "", ["Remarks"] = "", ["AttachmentPath"] = p["FilePath"]
    });
    return "Saved";
});

// Parent-teacher chat: a thread per student and staff member; the student's own lines have Sender = StudentID.
JObject Thread(JObject t)
{
    var staff = T("staff").FirstOrDefault(x => Eq(x["StaffID"], (string)t["StaffID"]));
    var s = Student((string)t["StudentID"]);
    var last = t["Details"].Last;
    var r = Pick(t, "AcademicYearID", "ClassID", "DivisionID", "StaffID", "MessegeID", "StudentID");
    r["StaffName"] = staff?["StaffName"];
    r["StaffImageID"] = staff?["ImageID"];
    r["StudentName"] = s == null ? null : s["FirstName"] + " " + s["LastName"];
    r["Date"] = last?["Date"];
    r["Message"] = last?["Message"];
    r["IsRead"] = last?["IsRead"] ?? true;
    r["StaffParentChatDetails"] = Arr(t["Details"].Children<JObject>().Select(d =>
    {
        var x = Pick(d, "Sender", "MessegeDetailsID", "Date", "Message", "IsRead");
        x["MessegeID"] = t["MessegeID"];
        return x;
    }));
    return r;
}

Api("GetParentChats", (p, c) =>
    Arr(T("chats").Where(t => Eq(t["AcademicYearID"], p["AcademicYearID"]) && Eq(t["StudentID"], p["StudentID"]) && Eq(t["ClassID"], p["ClassID"]) && Eq(t["DivisionID"], p["DivisionID"]))
        .Select(Thread)));

Api("ParentSendNewMsgSave", (p, c) =>
{
    if (Student(p["StudentID"]) == null || !T("staff").Any(x => Eq(x["StaffID"], p["StaffID"])) || string.IsNullOrWhiteSpace(p["Message"]))
        return new Fail("Unknown student or staff, or empty message");
    var chats = (JArray)db["chats"];
    var t = T("chats").FirstOrDefault(x => Eq(x["StudentID"], p["StudentID"]) && Eq(x["StaffID"], p["StaffID"]) && Eq(x["AcademicYearID"], p["AcademicYearID"]));
    if (t == null)
    {
        t = new JObject
        {
            ["MessegeID"] = T("chats").Select(x => (long)x["MessegeID"]).DefaultIfEmpty(9000).Max() + 1,
            ["AcademicYearID"] = p["AcademicYearID"], ["ClassID"] = p["ClassID"], ["DivisionID"] = p["DivisionID"],
            ["StaffID"] = p["StaffID"], ["StudentID"] = p["StudentID"], ["Details"] = new JArray()
        };
        chats.Add(t);
    }
    long detailId = T("chats").SelectMany(x => x["Details"]).Select(d => (long)d["MessegeDetailsID"]).DefaultIfEmpty(90000).Max() + 1;
    ((JArray)t["Details"]).Add(new JObject
    {
        ["MessegeDetailsID"] = detailId, ["Sender"] = bool.TryParse(p["IsFromStudent"], out var fromStudent) && !fromStudent ? p["StaffID"] : p["StudentID"],
        ["Date"] = DateTime.Now, ["Message"] = p["Message"], ["IsRead"] = false
    });
    return new JArray(Thread(t));
});

Api("GetExamSettings", (p, c) => new JObject
{
    ["TermDetails"] = Arr(T("examTerms").Where(x => Eq(x["AcademicYearID"], p["AcademicYearID"])).Select(x => Pick(x, "TermID", "TermName"))),
    ["ExamCategories"] = Arr(T("examCategories").Where(x => Eq(x["AcademicYearID"], p["AcademicYearID"])).Select(x => Pick(x, "ExamCategoryID", "ExamCategoryName"))),
    ["ExamDetails"] = Arr(T("exams").Where(x => Eq(x["AcademicYearID"], p["AcademicYearID"])).Select(x => Pick(x, "TermID", "ExamCategoryID", "ExamID", "ExamName")))
});

Api("GetParentChatStaffList", (p, c) =>
    Arr(T("staff").Select(x => new { x, k = x["Classes"].FirstOrDefault(k => Eq(k["ClassID"], p["ClassID"]) && Eq(k["DivisionID"], p["DivisionID"])) })
        .Where(v => v.k != null)
        .Select(v => new JObject { ["StaffID"] = v.x["StaffID"], ["StaffName"] = v.x["StaffName"], ["ImageID"] = v.x["ImageID"], ["IsClassTeacher"] = v.k["IsClassTeacher"] })));

Api("UserPushNotificationDetails", (p, c) =>
{
    if (string.IsNullOrEmpty(p["UserID"]) || string.IsNullOrEmpty(p["DeviceToken"]))
        return new Fail("UserID and DeviceToken are required");
    foreach (var old in T("devices").Where(d => Eq(d["UserID"], p["UserID"]) && Eq(d["DeviceID"], p["DeviceID"])).ToList())
        old.Remove();
    var device = new JObject(p.Select(kv => new JProperty(kv.Key, kv.Value)));
    device["RegisteredOn"] = DateTime.Now;
    ((JArray)db["devices"]).Add(device);
    return "Saved";
});

Api("GetStudentOnlineClasses", (p, c) =>
{
    var s = Student(p["StudentID"]);
    if (s == null)
        return new Fail("Unknown student");
    return Arr(T("onlineClasses").Where(o => Eq(o["ClassID"], (string)s["ClassID"]) && Eq(o["DivisionID"], (string)s["DivisionID"]))
        .OrderBy(o => (DateTime)o["SessionDate"])
        .Select(o => Pick(o, "RoomName", "SessionDate", "SubjectName", "SessionTime", "StaffName", "StatusID", "OnlineClassID", "RoomID", "AttendeePwd", "DivisionID", "ClassID")));
});

Api("GetSubjectsAndChapters", (p, c) =>
{
    var subjects = T("subjects").Where(x => Eq(x["ClassID"], p["ClassID"])).ToList();
    return new JObject
    {
        ["SubjectViewModel"] = Arr(subjects.Select(x => Pick(x, "SubjectName", "SubjectID", "IsHeadSubject", "IsOptionalSubject", "SubjectCode", "OrderLevel"))),
        ["ChapterViewModel"] = Arr(T("chapters").Where(ch => subjects.Any(x => Eq(x["SubjectID"], (string)ch["SubjectID"]))).Select(ch => Pick(ch, "ChapterID", "Chapter", "SubjectID")))
    };
});

Api("GetTodaysSession", (p, c) =>
{
    if (!DateTime.TryParse(p["TodayDate"], CultureInfo.InvariantCulture, DateTimeStyles.None, out var day))
        return new Fail("TodayDate must be yyyy-MM-dd");
    return Arr(T("elessons").Where(l => DateTime.Parse((string)l["Date"], CultureInfo.InvariantCulture).Date == day.Date && Eq(l["AcademicYearID"], p["AcademicYearID"])
                                        && Eq(l["ClassID"], p["ClassID"]) && Eq(l["DivisionID"], p["DivisionID"]))
        .Select(l =>
        {
            var r = Pick(l, "SessionID", "SessionName", "UploadID", "StaffName", "SubjectName", "ChapterName");
            r["VideoAudioCount"] = l["Materials"].Count();
            r["ExternalLinkCount"] = l["Links"].Count();
            r["ExerciseCount"] = l["Exercises"].Count();
            return r;
        }));
});

JArray Answers(string studentId, long exerciseId) =>
    Arr(T("elessonAnswers").Where(a => Eq(a["StudentID"], studentId) && (long)a["ExerciseID"] == exerciseId).Select(a => (JObject)a.DeepClone()));

Api("GetELessonDetails", (p, c) =>
{
    var l = T("elessons").FirstOrDefault(x => Eq(x["UploadID"], p["UploadID"]));
    if (l == null)
        return new Fail("Unknown lesson");
    JObject With(JToken o, string k, JToken v) { var r = (JObject)o.DeepClone(); r[k] = v; return r; }
    return new JObject
    {
        ["UploadMaterialViewModel"] = Arr(l["Materials"].Select(m => With(m, "UploadID", l["UploadID"]))),
        ["ELessonCommentViewModel"] = Arr(l["Comments"].Select(m => With(m, "UploadID", l["UploadID"]))),
        ["ELessonLinkViewModel"] = Arr(l["Links"].Select(m => With(m, "UploadID", l["UploadID"]))),
        ["ELessonExerciseViewModel"] = Arr(l["Exercises"].SelectMany(e => e["Questions"].Children<JObject>().Select(q =>
        {
            var r = Pick(q, "QuestionID", "Question", "MaxMark", "Keywords", "TrueFalseAnswer");
            r["IsDeleted"] = false;
            r["ELessonExerciseHeader"] = new JObject { ["ExerciseID"] = e["ExerciseID"], ["Title"] = e["Title"], ["Description"] = e["Description"], ["UploadID"] = l["UploadID"], ["Type"] = e["Type"] };
            r["ELessonExerciseAnswerDetails"] = Answers(p["StudentID"], (long)e["ExerciseID"]);
            r["ELessonMatchFollowDetails"] = Arr(q["Matches"].Select(m => With(m, "QuestionID", q["QuestionID"])));
            r["ELessonOptionDetails"] = Arr(q["Options"].Select(m => With(m, "QuestionID", q["QuestionID"])));
            return r;
        })))
    };
});

// E-lesson answers: MCQ and true/false are marked against the right answer; a descriptive answer waits for the teacher.
object SaveAnswer(Args p, string kind)
{
    long.TryParse(p["ExerciseID"], out var exerciseId);
    long.TryParse(p["QuestionID"], out var questionId);
    var exercise = T("elessons").SelectMany(l => l["Exercises"].Children<JObject>()).FirstOrDefault(e => (long)e["ExerciseID"] == exerciseId);
    var q = exercise?["Questions"].Children<JObject>().FirstOrDefault(x => (long)x["QuestionID"] == questionId);
    if (q == null || Student(p["StudentID"]) == null)
        return new Fail("Unknown student, exercise or question");
    var a = new JObject
    {
        ["StudentID"] = p["StudentID"], ["ExerciseID"] = exerciseId, ["QuestionID"] = questionId, ["AnswerID"] = null, ["DescriptiveAnswer"] = null,
        ["MarkObtained"] = null, ["IsVerified"] = false, ["CreatedOn"] = DateTime.Now, ["CreatedBy"] = p["StudentID"], ["TrueFalseAnswer"] = null,
        ["MatchFollowingQuestionID"] = null, ["MatchFollowinAnswer"] = null
    };
    if (kind == "MCQ")
    {
        var option = long.TryParse(p["AnswerID"], out var answerId) ? q["Options"].FirstOrDefault(o => (long)o["AnswerID"] == answerId) : null;
        if (option == null)
            return new Fail("Unknown option");
        a["AnswerID"] = answerId;
        a["MarkObtained"] = (bool)option["IsAnswer"] ? (decimal)q["MaxMark"] : 0m;
        a["IsVerified"] = true;
    }
    else if (kind == "TF")
    {
        if (!bool.TryParse(p["AnswerID"], out var answer))
            return new Fail("AnswerID must be True or False");
        a["TrueFalseAnswer"] = answer;
        a["MarkObtained"] = answer == (bool?)q["TrueFalseAnswer"] ? (decimal)q["MaxMark"] : 0m;
        a["IsVerified"] = true;
    }
    else
    {
        if (string.IsNullOrWhiteSpace(p["answer"]))
            return new Fail("Empty answer");
        a["DescriptiveAnswer"] = p["answer"];
    }
    foreach (var old in T("elessonAnswers").Where(x => Eq(x["StudentID"], p["StudentID"]) && (long)x["QuestionID"] == questionId).ToList())
        old.Remove();
    ((JArray)db["elessonAnswers"]).Add(a);
    return Answers(p["StudentID"], exerciseId);
}
Api("SaveElessonMCQAnswer", (p, c) => SaveAnswer(p, "MCQ"));
Api("SaveElessonTFAnswer", (p, c) => SaveAnswer(p, "TF"));
Api("SaveElessonDescriptieAnswer", (p, c) => SaveAnswer(p, "Descriptive"));

Api("GetGoogleMeetByStudent", (p, c) =>
    Arr(T("googleMeetings").Where(m => Eq(m["AcademicYearID"], p["AcademicYearID"]) && Eq(m["ClassID"], p["ClassID"]) && Eq(m["DivisionID"], p["DivisionID"]))
        .Select(m =>
        {
            var r = Pick(m, "AcademicYearID", "ClassID", "DivisionID", "Subject", "Summary", "Description", "Location", "StartTime", "EndTime",
                         "EventLink", "MeetingCode", "MeetingLink", "CalendarID", "StatusID", "StaffName");
            r["StudentID"] = p["StudentID"];
            return r;
        })));

Services.Map(app, db, Path.Combine(AppContext.BaseDirectory, "site"));
app.Run();

namespace SchoolServer
{
    /// <summary>Request fields by name, case-insensitive; a missing field reads as "".</summary>
    public class Args : Dictionary<string, string>
    {
        public Args() : base(StringComparer.OrdinalIgnoreCase) { }
        public new string this[string key] { get => TryGetValue(key, out var v) ? v ?? "" : ""; set => base[key] = value; }
    }

    /// <summary>An error answer: success false with this message.</summary>
    public record Fail(string Message, object Results = null);
}
