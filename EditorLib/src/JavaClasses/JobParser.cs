/*
 * Converts between Job values and their lower-case text names in both directions. Parse matches a
 * name while ignoring case under the invariant culture, and falls back to Job.UNKNOWN for null or
 * unmatched text. GetName maps each listed value back to the same spelling, so a name produced by
 * GetName parses back to the value it came from. Job.UNKNOWN, and any value without a case, comes
 * out as "unknown". Parse does not list that name, so it reaches UNKNOWN through the final
 * fallback.
 */
using System;

namespace Editor.JavaClasses
{
    public static class JobParser
    {
        /// <summary>
        /// Each test compares the whole string, so surrounding spaces or partial names such as
        /// "pass" do not match; "Driver" and "DRIVER" both return Job.DRIVER.
        /// </summary>
        public static Job Parse(String name)
        {
            // Null is handled before any Equals call, because calling Equals on a null reference
            // would throw.
            if (name == null)
            {
                return Job.UNKNOWN;
            }
            if (name.Equals("commander", StringComparison.InvariantCultureIgnoreCase))
            {
                return Job.COMMANDER;
            }
            if (name.Equals("driver", StringComparison.InvariantCultureIgnoreCase))
            {
                return Job.DRIVER;
            }
            if (name.Equals("shooter", StringComparison.InvariantCultureIgnoreCase))
            {
                return Job.SHOOTER;
            }
            if (name.Equals("loader", StringComparison.InvariantCultureIgnoreCase))
            {
                return Job.LOADER;
            }
            if (name.Equals("machinegunner", StringComparison.InvariantCultureIgnoreCase))
            {
                return Job.MACHINEGUNNER;
            }
            if (name.Equals("infantry", StringComparison.InvariantCultureIgnoreCase))
            {
                return Job.INFANTRY;
            }
            if (name.Equals("passenger", StringComparison.InvariantCultureIgnoreCase))
            {
                return Job.PASSENGER;
            }
            // Because each test compares the whole string, the "passenger" test above does not
            // catch "passenger2". "passenger1" is not listed, so it falls through to UNKNOWN.
            if (name.Equals("passenger2", StringComparison.InvariantCultureIgnoreCase))
            {
                return Job.PASSENGER2;
            }
            if (name.Equals("passenger3", StringComparison.InvariantCultureIgnoreCase))
            {
                return Job.PASSENGER3;
            }
            if (name.Equals("passenger4", StringComparison.InvariantCultureIgnoreCase))
            {
                return Job.PASSENGER4;
            }
            if (name.Equals("passenger5", StringComparison.InvariantCultureIgnoreCase))
            {
                return Job.PASSENGER5;
            }
            if (name.Equals("passenger6", StringComparison.InvariantCultureIgnoreCase))
            {
                return Job.PASSENGER6;
            }
            if (name.Equals("passenger7", StringComparison.InvariantCultureIgnoreCase))
            {
                return Job.PASSENGER7;
            }
            if (name.Equals("passenger8", StringComparison.InvariantCultureIgnoreCase))
            {
                return Job.PASSENGER8;
            }
            if (name.Equals("passenger9", StringComparison.InvariantCultureIgnoreCase))
            {
                return Job.PASSENGER9;
            }
            if (name.Equals("passenger10", StringComparison.InvariantCultureIgnoreCase))
            {
                return Job.PASSENGER10;
            }
            if (name.Equals("passenger11", StringComparison.InvariantCultureIgnoreCase))
            {
                return Job.PASSENGER11;
            }
            if (name.Equals("passenger12", StringComparison.InvariantCultureIgnoreCase))
            {
                return Job.PASSENGER12;
            }
            // Reached for an empty string and for any unlisted text, including "unknown" itself.
            return Job.UNKNOWN;
        }

        /// <summary>
        /// Returns the lower-case spelling that Parse accepts, so the cases here must stay in step
        /// with the tests in Parse whenever a job is added.
        /// </summary>
        public static string GetName(Job id)
        {
            switch (id)
            {
                case Job.COMMANDER:
                    {
                        return "commander";
                    }
                case Job.DRIVER:
                    {
                        return "driver";
                    }
                case Job.SHOOTER:
                    {
                        return "shooter";
                    }
                case Job.LOADER:
                    {
                        return "loader";
                    }
                case Job.MACHINEGUNNER:
                    {
                        return "machinegunner";
                    }
                case Job.INFANTRY:
                    {
                        return "infantry";
                    }
                case Job.PASSENGER:
                    {
                        return "passenger";
                    }
                case Job.PASSENGER2:
                    {
                        return "passenger2";
                    }
                case Job.PASSENGER3:
                    {
                        return "passenger3";
                    }
                case Job.PASSENGER4:
                    {
                        return "passenger4";
                    }
                case Job.PASSENGER5:
                    {
                        return "passenger5";
                    }
                case Job.PASSENGER6:
                    {
                        return "passenger6";
                    }
                case Job.PASSENGER7:
                    {
                        return "passenger7";
                    }
                case Job.PASSENGER8:
                    {
                        return "passenger8";
                    }
                case Job.PASSENGER9:
                    {
                        return "passenger9";
                    }
                case Job.PASSENGER10:
                    {
                        return "passenger10";
                    }
                case Job.PASSENGER11:
                    {
                        return "passenger11";
                    }
                case Job.PASSENGER12:
                    {
                        return "passenger12";
                    }
                // Covers Job.UNKNOWN and any other value, including integers cast to Job that
                // match no member.
                default:
                    {
                        return "unknown";
                    }
            }
        }
    }
}
