/*
 * Decides whether the application runs under a stored license and what kind it is. Verify reads
 * the license file from the application data folder and decodes it with MyCrypto. It then parses
 * the text into host name, license type, date, version and disk serials, trying the first marker
 * set and then the second. A missing file or a decode exception puts the application in Trial mode
 * and returns true. A parse failure returns false, and otherwise VerifyLicense checks the fields
 * by license type. The parsed fields are instance state, so GetLicenseType needs Verify to have
 * run first; before that _licenseType is null and Equals would throw.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Management;
using Designite.Utils;

namespace TelteRex.Licensing
{
    public class License
    {
        /// <summary>
        /// Parsing expects hostname, FIRST, an ignored token, SECOND, license type, THIRD, date,
        /// FOURTH and version. Non-trial types add FIFTH and then the serials. These markers
        /// contain only letters and digits, so Regex.Split treats them as literal text.
        /// </summary>
        private const string FIRST_MARKER = "DesigniteBlr18";
        private const string SECOND_MARKER = "DesigniteBlr05";
        private const string THIRD_MARKER = "DesigniteBlr80";
        private const string FOURTH_MARKER = "DesigniteBlr007";
        private const string FIFTH_MARKER = "DesignitePro01";
        /// <summary>
        /// Second marker set with the same layout. It is tried only when parsing with the first set
        /// fails.
        /// </summary>
        private const string FIRST_MARKER_V2 = "DesigniteMarker1";
        private const string SECOND_MARKER_V2 = "DesigniteMarker2";
        private const string THIRD_MARKER_V2 = "DesigniteMarker3";
        private const string FOURTH_MARKER_V2 = "DesigniteMarker4";
        private const string FIFTH_MARKER_V2 = "DesigniteMarker5";

        /// <summary>
        /// Filled by InterpretLicenseData or InterpretLicenseDataV2, then read by VerifyLicense and
        /// GetLicenseType.
        /// </summary>
        string _hostname;
        string _licenseType;
        string _date;
        string _version;
        string _serialNos;

        TelemetrySource _telemetrySource;

        public License(TelemetrySource source)
        {
            _telemetrySource = source;
        }

        /// <summary>
        /// Returns true for Trial fallback or a valid license, and false when the content cannot be
        /// parsed or fails verification.
        /// </summary>
        public bool Verify()
        {
            string encryptedData = null;
            try
            {
                LicFile licFile = new LicFile(Path.Combine(RegistryReader.getDesigniteAppDataDir(), "designite.license"));
                licFile.Read(out encryptedData);
            }
            catch (System.IO.IOException ex)
            {
                this._licenseType = "Trial";
                return true; // when license is not found, then the application works in TRIAL mode
            }

            string decryptedData = null;
            try
            {
                MyCrypto myCrypto = new MyCrypto("LICENSE_KEY_PLACEHOLDER");
                decryptedData = myCrypto.MyDecrypt(encryptedData);
            }
            catch (Exception ex)
            {
                Logger.getInstance().log("License decryption error", LogMsgType.ERROR, "", _telemetrySource);

                this._licenseType = "Trial";
                return true; //  if license is not valid then also the application works in TRIAL mode to prevent users from reinstalling
            }

            // Readable but malformed content gives false. It does not fall back to Trial like a
            // missing or undecodable file does.
            if (InterpretLicenseData(decryptedData) != 0)
            {
                return false;
            }
            return VerifyLicense();
        }

        private int InterpretLicenseData(string decryptedData)
        {
            // Every split must yield exactly two parts. A marker that is missing, or appears more
            // than once, makes that step fail.
            string[] tokens = Regex.Split(decryptedData, FIRST_MARKER);
            if (tokens.Length == 2)
            {
                this._hostname = tokens[0];
                string[] tokens1 = Regex.Split(tokens[1], SECOND_MARKER);
                if (tokens1.Length == 2)
                {
                    string[] tokens2 = Regex.Split(tokens1[1], THIRD_MARKER);
                    if (tokens2.Length == 2)
                    {
                        this._licenseType = tokens2[0];
                        string[] tokens3 = Regex.Split(tokens2[1], FOURTH_MARKER);
                        // Trial and WorkingTrial licenses take everything after FOURTH as the
                        // version. Other types must also split that tail on FIFTH into version and
                        // serials.
                        if (this._licenseType.Equals("Trial") || this._licenseType.Equals("WorkingTrial"))
                        {
                            if (tokens3.Length == 2)
                            {
                                this._date = tokens3[0];
                                this._version = tokens3[1];
                                return 0;
                            }
                        }
                        else
                        {
                            if (tokens3.Length == 2)
                            {
                                this._date = tokens3[0];
                                string[] tokens4 = Regex.Split(tokens3[1], FIFTH_MARKER);
                                if (tokens4.Length == 2)
                                {
                                    this._version = tokens4[0];
                                    this._serialNos = tokens4[1];
                                    return 0;
                                }
                            }
                        }
                    }
                }
            }

            // Fields set during a failed first pass are not reset before the second-format
            // attempt.
            if(InterpretLicenseDataV2(decryptedData) == 0)
            {
                return 0;
            }

            Logger.getInstance().log("License interpretation error");
            return -1;
        }

        private int InterpretLicenseDataV2(string decryptedData)
        {
            string[] tokens = Regex.Split(decryptedData, FIRST_MARKER_V2);
            if (tokens.Length == 2)
            {
                this._hostname = tokens[0];
                string[] tokens1 = Regex.Split(tokens[1], SECOND_MARKER_V2);
                if (tokens1.Length == 2)
                {
                    string[] tokens2 = Regex.Split(tokens1[1], THIRD_MARKER_V2);
                    if (tokens2.Length == 2)
                    {
                        this._licenseType = tokens2[0];
                        string[] tokens3 = Regex.Split(tokens2[1], FOURTH_MARKER_V2);
                        if (this._licenseType.Equals("Trial") || this._licenseType.Equals("WorkingTrial"))
                        {
                            if (tokens3.Length == 2)
                            {
                                this._date = tokens3[0];
                                this._version = tokens3[1];
                                return 0;
                            }
                        }
                        else
                        {
                            if (tokens3.Length == 2)
                            {
                                this._date = tokens3[0];
                                string[] tokens4 = Regex.Split(tokens3[1], FIFTH_MARKER_V2);
                                if (tokens4.Length == 2)
                                {
                                    this._version = tokens4[0];
                                    this._serialNos = tokens4[1];
                                    return 0;
                                }
                            }
                        }
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Full licenses must match the host name, version and disk serials. Other types need a
        /// parseable date and a valid version, but no host or serial match. Only WorkingTrial
        /// expires: with license date D, today D+7 compares equal and passes, while D+8 compares
        /// greater and fails.
        /// </summary>
        private bool VerifyLicense()
        {
            try
            {
                if (this._licenseType.Equals("Full"))
                {
                    if (VerifyHostname() && VerifyVersion() && VerifySerialNos())
                    {
                        return true;
                    }
                    return false;
                }
                else
                {
                    // For non-Full types an unparseable date throws here. The catch below turns
                    // that into false.
                    DateTime LicenseDate = GetDate(this._date);
                    if (this._licenseType.Equals("WorkingTrial"))
                    {
                        DateTime expiryDate = LicenseDate.AddDays(7d);
                        int retValue = DateTime.Today.CompareTo(expiryDate);
                        if (retValue > 0) //Means that the expiry date has been passed.
                        {
                            Logger.getInstance().log("License expired error");
                            return false;
                        }
                    }
                    if (!VerifyVersion())
                        return false;
                }
            }
            catch(Exception ex)
            {
                Logger.getInstance().log("Exception occurred while license verification - " + ex.Message, LogMsgType.ERROR, "", _telemetrySource);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Accepts d/M/yyyy first and then d-M-yyyy, so single-digit days and months are allowed.
        /// If neither format matches, the second exception goes to the caller.
        /// </summary>
        private DateTime GetDate(string date)
        {
            try
            {
                return DateTime.ParseExact(date, "d/M/yyyy", CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                return DateTime.ParseExact(date, "d-M-yyyy", CultureInfo.InstalledUICulture);
            }
        }

        private bool VerifySerialNos()
        {
            string serialInfo = "";
            // Reads every disk drive through WMI. USB drives are left out, and drives with no
            // reported interface type are kept. Serial numbers are joined in enumeration order
            // with no separator.
            ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_DiskDrive");

            foreach (ManagementObject wmi_HD in searcher.Get())
            {
                if (wmi_HD["InterfaceType"] == null || !wmi_HD["InterfaceType"].ToString().Equals("USB"))
                {
                    if (wmi_HD["SerialNumber"] != null)
                    {
                        serialInfo += wmi_HD["SerialNumber"].ToString();
                    }
                }
            }

            // An exact match passes. So does either string containing the other, which tolerates
            // extra leading or trailing characters on one side.
            if (serialInfo.Equals(this._serialNos))
            {
                return true;
            }
            else if (serialInfo.Contains(this._serialNos) || this._serialNos.Contains(serialInfo)) //it contains leading or trailing zeros
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The version must parse as an integer of at least 1. Non-numeric or null text is logged
        /// and gives false.
        /// </summary>
        private bool VerifyVersion()
        {
            try
            {
                if (Convert.ToInt32(this._version) < 1)
                {
                    Logger.getInstance().log("The license is not valid for this newer version");
                    return false;
                }
            }
            catch(Exception ex)
            {
                Logger.getInstance().log("Exception occurred while version verification - " + ex.Message, LogMsgType.ERROR, "", _telemetrySource);
                return false;
            }
            return true;
        }

        private bool VerifyHostname()
        {
            try
            {
                string hostname = System.Environment.MachineName;

                // Compares the host name after upper-casing both sides, so a difference in letter
                // case alone still matches.
                if (hostname.Equals(this._hostname) || hostname.ToUpper().Equals(this._hostname.ToUpper()))
                {
                    return true;
                }
                Logger.getInstance().log("Hostname mismatch error");
                return false;
            }
            catch(Exception ex)
            {
                Logger.getInstance().log("Exception occurred while hostname verification - " + ex.Message, LogMsgType.ERROR, "", _telemetrySource);
                return false;
            }
        }

        /// <summary>
        /// Maps Full, WorkingTrial and Academic to their enum values. Any other type, including
        /// Trial, maps to Trial.
        /// </summary>
        public LicenseType GetLicenseType()
        {
            if (this._licenseType.Equals("Full"))
            {
                return LicenseType.Professional;
            }
            else if (this._licenseType.Equals("WorkingTrial"))
            {
                return LicenseType.WorkingTrial;
            }
            else if (this._licenseType.Equals("Academic"))
            {
                return LicenseType.Academic;
            }

            return LicenseType.Trial;
        }
    }

    /// <summary>
    /// Plain-text access to the license file. Write puts the data and a second value on separate
    /// lines. The one-argument Read returns the whole file, line breaks included, which is what
    /// Verify passes on to decryption.
    /// </summary>
    class LicFile
    {
        private string _fileName;
        public LicFile(string fileName)
        {
            this._fileName = fileName;
        }

        internal void Write(string licData, string iVector)
        {
            StreamWriter sw = new StreamWriter(_fileName);
            sw.WriteLine(licData);
            sw.WriteLine(iVector);
            sw.Close();
        }

        internal void Read(out string readLicData, out string readIv)
        {
            StreamReader sr = new StreamReader(_fileName);
            readLicData = sr.ReadLine();
            readIv = sr.ReadLine();
            sr.Close();
        }

        internal void Read(out string readLicData)
        {
            StreamReader sr = new StreamReader(_fileName);
            readLicData = sr.ReadToEnd();
            sr.Close();
        }
    }

    /// <summary>
    /// Character-wise additive cipher modulo 128, with the seed string repeating over the text.
    /// With plain char 65 and seed char 70, encrypting gives 135 % 128 = 7, and decrypting gives
    /// (128 − 70 + 7) % 128 = 65. The round trip holds when plain and seed characters are below
    /// 128.
    /// </summary>
    class MyCrypto
    {
        private string _privateKey;

        public MyCrypto(string seed)
        {
            _privateKey = seed;
        }

        internal string MyEncrypt(string licData)
        {
            char[] plainChars = licData.ToCharArray(), seedChars = _privateKey.ToCharArray();
            int seedLength = _privateKey.Length;
            int i = 0;

            char[] encryptChars = new char[licData.Length];
            int count = 0;

            foreach (char plainChar in plainChars)
            {
                int ch = plainChar + seedChars[i++];
                encryptChars[count++] = (char)(ch % 128);
                // Wraps the seed index, so a seed shorter than the text is reused from its start.
                if (i == seedLength)
                {
                    i = 0;
                }
            }
            return new string(encryptChars);
        }

        internal string MyDecrypt(string encryptedData)
        {
            char[] plainChars = encryptedData.ToCharArray(),
            seedChars = _privateKey.ToCharArray();

            int seedLength = _privateKey.Length;
            int i = 0;

            char[] decryptChars = new char[encryptedData.Length];
            int count = 0;

            foreach (char plainChar in plainChars)
            {
                // Adding 128 before subtracting keeps the sum non-negative for seed chars up to
                // 128, so the modulo lands in the 0–127 range.
                decryptChars[count++] = (char)((128 - seedChars[i++] + plainChar) % 128);

                if (i == seedLength)
                {
                    i = 0;
                }
            }
            return new string(decryptChars);
        }
    }
}
