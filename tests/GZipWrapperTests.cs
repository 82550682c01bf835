using System.Text;
using Evmenia.DranoNo.Windows;
using Xunit;

namespace Tests
{
    // Stock forms travel to the backend as Base64 of gzip of their UTF-8 JSON (FrmAllocate, DlgReplaceGoods).
    public class GZipWrapperTests
    {
        [Fact]
        public void CompressedFormReadsBackTheSame()
        {
            string json = "{\"Code\":\"RK-001\",\"Note\":\"采购入库 测试\",\"Items\":[{\"Num\":2.5}]}";

            string packed = GZipWrapper.Compress(json, Encoding.UTF8);

            Assert.NotEqual(json, packed);
            Assert.Equal(json, GZipWrapper.Decompress(packed, Encoding.UTF8));
        }
    }
}
