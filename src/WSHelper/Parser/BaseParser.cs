/*
 * Defines the shared state of the chat-text parsers and a factory that picks a parser subclass by
 * its class name. Each parser reads Content, writes into the shared ExpressMessage Form, and may
 * shorten Content as it consumes matched text.
 */
using System.Collections.Generic;

using Evmenia.DranoNo.Windows.Entities;
using WSHelper.Entities;

namespace WSHelper.Parser
{
    internal abstract class BaseParser : IParser
    {
        /// <summary>
        /// 需要解析的快递单表单对象
        /// </summary>
        public ExpressMessage Form;
        /// <summary>
        /// 需要解析的旺旺聊天记录
        /// </summary>
        public string Content;
        /// <summary>
        /// 解析匹配规则列表
        /// </summary>
        public List<ParserMatch> ParserMatchs;

        /// <summary>
        /// 执行解析任务
        /// </summary>
        public abstract void Do();

        /// <summary>
        /// Unknown names return null. ParserMatchs is not set here, so the caller must assign it
        /// before Do iterates over it.
        /// </summary>
        public static BaseParser CreateInstance(string name, ExpressMessage form, string content)
        {
            switch (name)
            {
                case "AddressParser":       // 收货地址
                    return new AddressParser(form, content);
                case "SenderParser":        // 发货姓名、电话
                    return new SenderParser(form, content);
                case "ReceiverFirstParser": // 收货人姓名、地址
                    return new ReceiverFirstParser(form, content);
                case "ReceiverLastParser":  // 收货人姓名、电话、地址
                    return new ReceiverLastParser(form, content);
                case "WareParser":          // 商品说明
                    return new WareParser(form, content);
                case "UserParser":          // 买家旺旺
                    return new UserParser(form, content);
                case "ReceiverNameParser":  // 收货人姓名
                    return new ReceiverNameParser(form, content);
                default:
                    return null;
            }
        }

        /// <summary>
        /// The new parser shares the same Form object. Content is passed as a string reference, so
        /// text that one parser later removes is not seen by the other.
        /// </summary>
        public static BaseParser CreateInstance(string name, BaseParser baseParser)
        {
            return CreateInstance(name, baseParser.Form, baseParser.Content);
        }
    }
}
