/*
 * Checks that JSON text survives the round trips the program relies on: a reply read through
 * JsonTextReader into a JsonObject prints back exactly, and a Sender written with ToString parses
 * back through Sender.Parse with its escaped fields intact.
 */
using System.IO;
using Jayrock.Json;
using WSHelper.Entities;
using Xunit;

namespace Tests
{
    // Platform replies are read with Import(JsonTextReader) and requests are posted and signed as ToString().
    public class JayrockJsonTests
    {
        [Fact]
        public void JsonTextReadsIntoJsonObjectAndPrintsBackTheSame()
        {
            // The sample covers escapes, Chinese text, a trailing zero, a 19-digit integer, an
            // exponent, the three literals and empty containers.
            string text = "{\"s\":\"订单 \\\"A\\\\B\\\"\\n\\t\\u0001/\",\"n\":126.50,\"big\":3875062218441912351,\"neg\":-2e-3,"
                + "\"t\":true,\"f\":false,\"z\":null,\"o\":{\"a\":[1,\"二\",{},[]]},\"e\":[]}";

            JsonObject o = new JsonObject();
            o.Import(new JsonTextReader(new StringReader(text)));

            Assert.Equal("订单 \"A\\B\"\n\t\u0001/", (string)o["s"]);
            // This is compared as text, so it holds only if the digits are kept exactly as
            // written.
            Assert.Equal("3875062218441912351", o["big"].ToString());
            Assert.True((bool)o["t"]);
            // A member whose value is null is still present, not dropped.
            Assert.True(o.Contains("z") && o["z"] == null);
            Assert.Equal("二", ((JsonArray)((JsonObject)o["o"])["a"]).GetString(1));
            // Each token, the absent spacing and each number format must come back unchanged.
            Assert.Equal(text, o.ToString());
        }

        [Fact]
        public void SenderIsWrittenWithChineseTextAsItIsAndReadBack()
        {
            Sender sender = new Sender { Province = "浙江省", City = "杭州市", Address = "文一路\"1号\"\n2楼", Name = "张三\\李四", Mobile = "13800000000" };

            string text = sender.ToString();

            // Unset fields are written as empty strings in a fixed member order, and Chinese is
            // left unescaped while quote, backslash and newline are escaped.
            Assert.Equal("{\"Company\":\"\",\"Province\":\"浙江省\",\"City\":\"杭州市\",\"Town\":\"\",\"Address\":\"文一路\\\"1号\\\"\\n2楼\","
                + "\"Name\":\"张三\\\\李四\",\"PostCode\":\"\",\"Mobile\":\"13800000000\",\"Tel\":\"\"}", text);
            Sender back = Sender.Parse(text);
            Assert.Equal(sender.Address, back.Address);
            Assert.Equal(sender.Name, back.Name);
        }
    }
}
