namespace WSHelper.Parser
{
    /// <summary>
    /// One stage of parsing a chat record into an express form.
    /// </summary>
    internal interface IParser
    {
        void Do();
    }
}
