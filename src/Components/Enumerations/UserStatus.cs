/*
 * An unset or default UserStatus value is zero, which is Normal.
 */
namespace Evmenia.DranoNo.Components.Enumerations
{
    /// <summary>
    /// 用户状态
    /// </summary>
    public enum UserStatus
    {
        Normal = 0,
        Deleted = 1
    }
}
