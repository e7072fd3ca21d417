using System.Runtime.Serialization;

namespace Client.IssueArea.Enums
{
    /// <summary>
    /// The EnumMember values are the wire strings, so renaming a member must leave them unchanged.
    /// </summary>
    public enum PlatformState
    {
        /// <summary>
        /// During the last larm period there was a successful activation  
        /// </summary>
        [EnumMember(Value = "Activated")]
        Activated,

        /// <summary>
        /// There had been no activation since the last period
        /// </summary>
        [EnumMember(Value = "Deactivated")]
        Deactivated
    }
}
