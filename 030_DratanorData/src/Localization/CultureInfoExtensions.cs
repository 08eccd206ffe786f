/*
 * Classifies a day of the week as workday, weekend or workday morning for the region of a culture.
 * The region is the last hyphen-separated part of the culture name. Listed region codes have their
 * own weekend rules. Every other name, and a name with no parts, gets a Saturday and Sunday
 * weekend. The DateTime overload only takes the day from the date and delegates.
 */
using System;
using System.Globalization;

namespace Dratanor.Data.Localization
{
    public static class CultureInfoExtensions
    {
        public static WeekdayState GetWeekdayState(this CultureInfo ci, DateTime dateTime)
        {
            var day = dateTime.DayOfWeek;
            return GetWeekdayState(ci, day);
        }

        public static WeekdayState GetWeekdayState(this CultureInfo ci, DayOfWeek day)
        {
            // Example: "ar-SA" splits to ["ar", "SA"], and the last part, "SA", selects a case
            // below. A neutral name such as "ar" yields "ar", which matches no case and gets the
            // default rule.
            var countryIsoCode = ci.Name.Split('-', StringSplitOptions.RemoveEmptyEntries);
            if (countryIsoCode.Length > 0)
            {
                switch (countryIsoCode[countryIsoCode.Length - 1])
                {
                    case "DZ":
                    case "BH":
                    case "BD":
                    case "SD":
                    case "EG":
                    case "IQ":
                    case "IL":
                    case "JO":
                    case "KW":
                    case "LY":
                    case "SY":
                    case "MV":
                    case "MR":
                    case "NP":
                    case "OM":
                    case "QA":
                    case "SA":
                    case "AE":
                    case "YE":
                        // Thursday and Friday are the weekend, and every other day, Saturday and
                        // Sunday included, is a workday.
                        if (day == DayOfWeek.Thursday || day == DayOfWeek.Friday)
                        {
                            return WeekdayState.Weekend;
                        }

                        return WeekdayState.Workday;
                    case "IR":
                    case "AF":
                        // Thursday is a workday morning, and only Friday is the weekend.
                        if (day == DayOfWeek.Thursday)
                        {
                            return WeekdayState.WorkdayMorning;
                        }

                        if (day == DayOfWeek.Friday)
                        {
                            return WeekdayState.Weekend;
                        }

                        return WeekdayState.Workday;
                    case "BN":
                        // Friday and Sunday are the weekend, while Saturday is a workday.
                        if (day == DayOfWeek.Friday || day == DayOfWeek.Sunday)
                        {
                            return WeekdayState.Weekend;
                        }

                        return WeekdayState.Workday;
                    case "TH":
                    case "MX":
                        // Saturday returns here first, so the next check returns Weekend only for
                        // Sunday.
                        if (day == DayOfWeek.Saturday)
                        {
                            return WeekdayState.WorkdayMorning;
                        }

                        if (day == DayOfWeek.Saturday || day == DayOfWeek.Sunday)
                        {
                            return WeekdayState.Weekend;
                        }

                        return WeekdayState.Workday;
                    default:
                        break;
                }
            }

            // The default rule, for unlisted regions and names with no parts.
            if (day == DayOfWeek.Saturday || day == DayOfWeek.Sunday)
            {
                return WeekdayState.Weekend;
            }

            return WeekdayState.Workday;
        }
    }
}
