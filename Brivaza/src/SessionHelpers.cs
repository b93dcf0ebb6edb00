/*
 * Static string properties hold the current student, class, division, academic year, entity name,
 * school URL and school ID, backed by the cross-platform settings plugin. Each getter reads its
 * key on every access and each setter writes straight through, with no caching here. An unset key
 * reads back as an empty string rather than null.
 */
using System.Collections.Generic;
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace Brivaza
{
    public static class SessionHelpers
    {
        /// <summary>
        /// CrossSettings.Current is resolved on each use rather than kept in a field, so every
        /// property goes through the plugin's current instance.
        /// </summary>
        static ISettings AppSettings
        {
            get
            {
                return CrossSettings.Current;
            }
        }
        /// <summary>
        /// Each key string matches its property name. The getter and setter must share one key, or
        /// a stored value would never be read back.
        /// </summary>
        public static string CurrentStudentsID
        {
            get { return AppSettings.GetValueOrDefault("CurrentStudentsID", string.Empty); }
            set { AppSettings.AddOrUpdateValue("CurrentStudentsID", value); }
        }
        public static string CurrentStudentClassID
        {
            get { return AppSettings.GetValueOrDefault("CurrentStudentClassID", string.Empty); }
            set { AppSettings.AddOrUpdateValue("CurrentStudentClassID", value); }
        }
        public static string CurrentStudentDivisionID
        {
            get { return AppSettings.GetValueOrDefault("CurrentStudentDivisionID", string.Empty); }
            set { AppSettings.AddOrUpdateValue("CurrentStudentDivisionID", value); }
        }
        public static string CurrentAcademicYearID
        {
            get { return AppSettings.GetValueOrDefault("CurrentAcademicYearID", string.Empty); }
            set { AppSettings.AddOrUpdateValue("CurrentAcademicYearID", value); }
        }
        public static string CurrentEntityName
        {
            get { return AppSettings.GetValueOrDefault("CurrentEntityName", string.Empty); }
            set { AppSettings.AddOrUpdateValue("CurrentEntityName", value); }
        }
        public static string CurrentSchoolUrl
        {
            get { return AppSettings.GetValueOrDefault("CurrentSchoolUrl", string.Empty); }
            set { AppSettings.AddOrUpdateValue("CurrentSchoolUrl", value); }
        }
        public static string CurrentSchoolID
        {
            get { return AppSettings.GetValueOrDefault("CurrentSchoolID", string.Empty); }
            set { AppSettings.AddOrUpdateValue("CurrentSchoolID", value); }
        }
    }
}
