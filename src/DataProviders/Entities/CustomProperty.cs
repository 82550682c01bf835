/*
 * Models one custom sale property of a product template: how it is entered, whether it is
 * required, a validation pattern with its error message, and the choices offered.
 */
using System.Collections.Generic;
using Evmenia.DranoNo.Components.Enumerations;

namespace Evmenia.DranoNo.DataProviders.Entities
{
    /// <summary>
    /// 产品模板中的一个自定义（销售）属性
    /// </summary>
    public class CustomProperty
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Alias { get; set; }
        public InputMode InputMode { get; set; }
        public bool MustInput { get; set; }
        /// <summary>
        /// 校验用正则
        /// </summary>
        public string Match { get; set; }
        public string ErrorMsg { get; set; }
        public string Control { get; set; }
        /// <summary>
        /// Options has no initial value, so it is null until set or read from data.
        /// </summary>
        public List<Option> Options { get; set; }
    }
}
