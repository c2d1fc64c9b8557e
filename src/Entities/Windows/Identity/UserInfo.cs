using System;
using System.Collections.Generic;
using System.DirectoryServices.AccountManagement;
using Newtonsoft.Json;

namespace Radar.SystemCollector.Entities.Windows.Identity
{
    /// <summary>
    /// Information about Windows user.
    /// </summary>
    public class UserInfo
    {
        #region Constructor

        /// <summary>
        /// Internal .ctor.
        /// </summary>
        /// <param name="user">instance of <see cref="UserPrincipal" />.</param>
        internal UserInfo(UserPrincipal user)
        {
            // IsLocal is derived from this value, which is not itself serialized.
            ContextType = user.ContextType;
            // A missing SID is kept as null and written out explicitly as null.
            Sid = user.Sid?.Value;
            Name = user.Name;
            Description = user.Description;
            AccountExpirationDate = user.AccountExpirationDate;
            // This is a method call that queries lockout state now, not a cached property.
            IsAccountLockedOut = user.IsAccountLockedOut();
            AccountLockoutTime = user.AccountLockoutTime;
            Enabled = user.Enabled;
            LastPasswordSet = user.LastPasswordSet;
            AllowReversiblePasswordEncryption = user.AllowReversiblePasswordEncryption;
            PasswordNeverExpires = user.PasswordNeverExpires;
            PasswordNotRequired = user.PasswordNotRequired;
            UserCannotChangePassword = user.UserCannotChangePassword;
            // LastBadPasswordAttempt is never assigned here, so it serializes as null.
            LastLogon = user.LastLogon;
            // The raw logon-hours bytes are kept unserialized; only the integer from their first
            // four bytes is written out.
            PermittedLogonTimes = user.PermittedLogonTimes;
            BadLogonCount = user.BadLogonCount;
            DelegationPermitted = user.DelegationPermitted;
            SmartcardLogonRequired = user.SmartcardLogonRequired;
            HomeDirectory = user.HomeDirectory;
            ScriptPath = user.ScriptPath;
        }

        /// <summary>
        /// Default Constructor for building JSON object.
        /// </summary>
        [JsonConstructor]
        private UserInfo()
        {
        }
        #endregion Constructor

        #region Properties.
        /// <summary>
        /// Determines if user is local ot not.
        /// </summary>
        public bool IsLocal => ContextType == ContextType.Machine;

        /// <summary>
        /// It holds user name for a particular user.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// It holds the description of the user.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// It holds user SID.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Include)]
        public string Sid { get; set; }

        /// <summary>
        /// It holds the date time if account is expired.
        /// </summary>
        public DateTime? AccountExpirationDate { get; set; }

        /// <summary>
        /// It holds the value if account is locked out.
        /// </summary>
        public bool IsAccountLockedOut { get; set; }

        /// <summary>
        /// It holds the account lockout time.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Include)]
        public DateTime? AccountLockoutTime { get; set; }

        /// <summary>
        /// It holds a value is at the moment the account is enabled/disabled.
        /// </summary>
        [JsonProperty(PropertyName = "AccountAuthenticationEnabled")]
        public bool? Enabled { get; set; }

        /// <summary>
        /// It holds the date time when password is last set.
        /// </summary>
        [JsonProperty("PasswordLastSet", NullValueHandling = NullValueHandling.Include)]
        public DateTime? LastPasswordSet { get; set; }

        /// <summary>
        /// Attribute Name here is just for JSON Transfer Purposes and never will be in our data, since AD protection policy.
        /// It holds the date time when the last bad password attempt was made.
        /// </summary>
        [JsonProperty("PasswordLastBadAttempt", NullValueHandling = NullValueHandling.Include)]
        public DateTime? LastBadPasswordAttempt { get; set; }

        /// <summary>
        /// Did we allow reversible password encryption or not.
        /// </summary>
        [JsonProperty(PropertyName = "PasswordReversibleEncryptionAllowed")]
        public bool AllowReversiblePasswordEncryption { get; set; }

        /// <summary>
        /// Due to password policy is expires or not.
        /// </summary>
        public bool PasswordNeverExpires { get; set; }

        /// <summary>
        /// Is password required.
        /// </summary>
        public bool PasswordRequired => !PasswordNotRequired;

        /// <summary>
        /// Is user can change password or not.
        /// </summary>
        public bool UserMayChangePassword => !UserCannotChangePassword;

        /// <summary>
        /// If the date and time value of the last logon is null, the property is not set.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Include)]
        public DateTime? LastLogon { get; set; }

        /// <summary>
        /// It holds the number in case logon times are limited, otherwise 0.
        /// </summary>
        public int PermittedLogonTimesNumber => PermittedLogonTimes != null && PermittedLogonTimes.Length >= sizeof(int)
            ? BitConverter.ToInt32(PermittedLogonTimes, 0)
            : 0;

        /// <summary>
        /// It holds the number of bad logons.
        /// </summary>
        public int BadLogonCount { get; set; }

        /// <summary>
        /// Is Delegation permitted or not.
        /// </summary>
        public bool DelegationPermitted { get; set; }

        /// <summary>
        /// Is smartcard logon required or not.
        /// </summary>
        public bool SmartcardLogonRequired { get; set; }

        /// <summary>
        /// Specifies the path to the home directory for the user account.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Include)]
        public string HomeDirectory { get; set; }

        /// <summary>
        /// Specifies the path to the logon script for the user account.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Include)]
        public string ScriptPath { get; set; }

        /// <summary>
        /// It holds the list of groups for a particular user.
        /// </summary>
        public List<string> GroupMembership { get; set; }

        /// <summary>
        /// Represents time when logon is permitted or not. This is bit map value.
        /// Unit is 8 blocks where each block is 3 hours, first block starts on Monday 12-3am GMT.
        /// If all zeros (56 * 0) then user cannot logon ever, if all ones (56 * 1) user can logon anytime.
        /// Actual data layout: [0 - 55][56 - 111][112 - 167] ... [616 - 671]
        /// Indexes:
        /// 0..55 Monday
        /// 56..111 Tuesday
        /// 112..167 Wednesday
        /// 168..223 Thursday
        /// 224..279 Friday
        /// 280..335 Saturday
        /// 336..391 Sunday
        /// For each 56 bits from 0 - 7 time block is defined, value of this block can be 0 or 1 for forbidden or
        /// allowed logon.
        /// </summary>
        [JsonIgnore]
        public byte[] PermittedLogonTimes { get; set; }

        /// <summary>
        /// Does the account need a password or not.
        /// </summary>
        [JsonIgnore]
        public bool PasswordNotRequired { get; set; }

        /// <summary>
        /// Does the account allow password change or not.
        /// </summary>
        [JsonIgnore]
        public bool UserCannotChangePassword { get; set; }

        /// <summary>
        /// It informs from where user should be authenticated.
        /// </summary>
        [JsonIgnore]
        public ContextType ContextType { get; set; }
        #endregion Properties.
    }
}
