namespace Evmenia.DranoNo.DataProviders.Entities
{
    /// <summary>
    /// 平台 OAuth 的错误回复（字段名同平台回复）
    /// </summary>
    public class TBOauthError
    {
        public string error { get; set; }
        public string error_description { get; set; }
    }
}
