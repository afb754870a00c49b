namespace Fenvovan.Service
{
    /// <summary>
    /// What a user may do; stored in UserDTO.Role as the member's name.
    /// </summary>
    public enum Role
    {
        Subcontractor, Admin, SafetyUser, RiskUser, RiskUser2, OperationUser
    }

    /// <summary>
    /// External users are subcontractors, internal ones the reviewers; stored in UserDTO.UserType by name.
    /// </summary>
    public enum Usertype
    {
        External, Internal
    }
}
