using System.Collections.Generic;
using Evmenia.DranoNo.Windows;
using EbillSdk.BizData.Request;
using EbillSdk.Request;
using Xunit;

namespace Tests
{
    // The direct e-waybill couriers (J114-J121) through the program's own *Api classes, against the couriers' stand-in,
    // with requests built the way the print dialogs build them.
    public class CourierTests : IClassFixture<TestCouriers>
    {
        // DlgPrintYTO: an order gets a waybill number and sorting mark, its transfer centre is looked up, a cancel
        // succeeds once; a second cancel and a new order on the cancelled id are refused with YTO's notice.
        [Fact]
        public void YtoOrderIsNumberedAndCancelledOnce()
        {
            YTOOrderRequest order = new YTOOrderRequest { clientID = "C1", tradeNo = "9001", txLogisticID = "LP9001", orderType = 1, serviceType = 1 };
            order.sender = new YtoMember { name = "张三", mobile = "13800000000", prov = "上海市", city = "上海市", district = "青浦区", address = "示例路1号" };
            order.receiver = new YtoMember { name = "李四", mobile = "13900000000", prov = "浙江省", city = "杭州市", district = "西湖区", address = "文三路1号" };
            order.items = new List<YtoItem> { new YtoItem { itemName = "普通货品" } };

            YTOOrderResponse created = YTOApi.PostOrder(order, "C1", "P1");
            Assert.False(created.IsError, created.ErrorMessage);
            Assert.StartsWith("YT", created.Mailno);
            Assert.Equal("浙江-杭州-西湖", created.DestSite);
            YTOTransferCenterResponse center = YTOApi.RequestTransferCenter("浙江省", "杭州市", "西湖区");
            Assert.Equal("浙江转运中心", center.TransferCenterName);
            Assert.Equal(created.TransferCenterCode, center.TransferCenterCode);

            Assert.False(YTOApi.CancelOrder("9001", created.Mailno, "C1", "P1").IsError);
            YTOOrderResponse again = YTOApi.CancelOrder("9001", created.Mailno, "C1", "P1");
            Assert.True(again.IsError);
            Assert.Equal("订单已取消", again.ErrorMessage);
            Assert.True(YTOApi.PostOrder(order, "C1", "P1").IsError);
        }

        // DlgPrintZTO: order.submit gives number, mark and site; the cancel's s05 and a resubmit's s60 get the
        // program's own messages.
        [Fact]
        public void ZtoOrderIsNumberedAndCancelledOnce()
        {
            ZTOApi.ZTOToken token = ZTOApi.CreateToken("partner", "secret");
            ZTOApi.ZTOOrder order = new ZTOApi.ZTOOrder { id = "Z9001", tradeid = "Z9001", weight = "0.5", quantity = "1" };
            order.sender.name = "张三";
            order.sender.mobile = "13800000000";
            order.sender.city = "上海市,上海市,青浦区";
            order.sender.address = "示例路1号";
            order.receiver.name = "李四";
            order.receiver.mobile = "13900000000";
            order.receiver.city = "浙江省,杭州市,西湖区";
            order.receiver.address = "文三路1号";
            order.items.Add(new ZTOApi.ZTOItem { name = "迷你风扇", quantity = "1" });

            ZTOApi.ZTOOrderResponse created = ZTOApi.PostOrder(order, token);
            Assert.False(created.IsError, created.ErrorMessage);
            Assert.Equal("Z9001", created.orderid);
            Assert.Equal("浙江-杭州-西湖", created.mark);
            Assert.False(string.IsNullOrEmpty(created.mailno));

            Assert.False(ZTOApi.CancelOrder("Z9001", token).IsError);
            Assert.Equal("面单已取消，请勿重复操作", ZTOApi.CancelOrder("Z9001", token).ErrorMessage);
            Assert.Equal("订单已取消，不能再下单", ZTOApi.PostOrder(order, token).ErrorMessage);
        }

        // DlgPrintSTO: a number is drawn from the pool and the order posted on it; posting on it again, or on a number
        // never handed out, is refused with STO's codes read into the program's messages.
        [Fact]
        public void StoOrderIsPostedOnAPoolNumber()
        {
            STOApi.STOToken token = STOApi.CreateToken("客户", "pwd", "杭州网点");
            StoExpnosResponse pool = STOApi.RequestExpnos(token, 1);
            Assert.False(pool.IsError, pool.ErrorMessage);
            StoOrderPostData order = new StoOrderPostData
            {
                orderno = "S9001", billno = pool.Expnos[0], sendperson = "张三", sendtel = "13800000000", sendprovince = "上海市", sendcity = "上海市",
                sendarea = "青浦区", sendaddress = "示例路1号", receiveperson = "李四", receivetel = "13900000000", receiveprovince = "浙江省",
                receivecity = "杭州市", receivearea = "西湖区", receiveaddress = "文三路1号"
            };

            StoPostOrderResponse posted = STOApi.PostOrders(token, order);
            Assert.False(posted.IsError, posted.ErrorMessage);
            Assert.Equal(pool.Expnos[0], posted.expno);
            Assert.Equal("S9001", posted.orderno);
            Assert.Equal("浙江-杭州-西湖", posted.bigchar);

            Assert.Equal("运单编号已录单,不允许重复录入", STOApi.PostOrders(token, order).ErrorMessage);
            order.billno = "0";
            Assert.Equal("运单编号未发放,不允许录单", STOApi.PostOrders(token, order).ErrorMessage);
        }

        // DlgPrintYunda: each order of a batch gets its number and label data back; a cancel succeeds once and the
        // query of a cancelled order says so.
        [Fact]
        public void YundaOrdersAreNumberedAndCancelledOnce()
        {
            List<YundaOrder> orders = new List<YundaOrder>();
            foreach (string id in new[] { "Y9001", "Y9002" })
            {
                orders.Add(new YundaOrder
                {
                    order_serial_no = id, khddh = id, weight = 0.5,
                    sender = new YundaOrderSender { name = "张三", city = "上海市,上海市,青浦区", address = "示例路1号", mobile = "13800000000" },
                    receiver = new YundaOrderReceiver { name = "李四", city = "浙江省,杭州市,西湖区", address = "文三路1号", mobile = "13900000000" },
                    items = new List<YundaOrderItem> { new YundaOrderItem { name = "书", number = 1 } }
                });
            }

            Dictionary<string, YundaOrderResponse> created = YundaApi.PostOrders(orders, "partner", "secret");
            Assert.Equal(1, created["Y9001"].Status);
            Assert.Equal(1, created["Y9002"].Status);
            Assert.NotEqual(created["Y9001"].MailNo, created["Y9002"].MailNo);
            Assert.False(string.IsNullOrEmpty(created["Y9002"].PdfInfo));

            Assert.Equal(1, YundaApi.CancelOrders(new List<string> { "Y9001" }, "partner", "secret")["Y9001"].Status);
            YundaOrderResponse again = YundaApi.CancelOrders(new List<string> { "Y9001" }, "partner", "secret")["Y9001"];
            Assert.Equal(0, again.Status);
            Assert.Equal("订单已取消", again.Message);
            Assert.Equal("订单已取消", YundaApi.RequestOrders(new List<string> { "Y9001" }, "partner", "secret")["Y9001"].Message);
        }

        // DlgPrintHTKY: the BEST print request gives the number; its feedback cancel succeeds once.
        [Fact]
        public void HtkyOrderIsNumberedAndCancelledOnce()
        {
            EbillSdk.Client.IEbillClient client = HTKYApi.GetClient("partner", "secret");
            PrintDetail detail = new PrintDetail
            {
                txLogisticID = "H9001", sendMan = "张三", sendManPhone = "13800000000", sendProvince = "上海市", sendCity = "上海市", sendManAddress = "示例路1号",
                receiveMan = "李四", receiveManPhone = "13900000000", receiveProvince = "浙江省", receiveCity = "杭州市", receiveCounty = "西湖区",
                receiveManAddress = "文三路1号", itemName = "书", itemWeight = 0.5, itemCount = 1
            };
            IEbillRequest print = new EbillPrintRequest();
            print.SetBizDataObject(new PrintRequest { deliveryConfirm = "FALSE", EDIPrintDetailList = new List<PrintDetail> { detail } });

            HTKYApi.HTKYOrderResponse created = new HTKYApi.HTKYOrderResponse(client.DoExecute(print), "H9001");
            Assert.False(created.IsError, created.ErrorMessage);
            Assert.Equal("浙江-杭州-西湖", created.Data.markDestination);

            detail.mailNo = created.MailNo;
            IEbillRequest cancel = new PrintDeliveryCancelRequest();
            cancel.SetBizDataObject(new BillCodeFeedbackRequest { createPrintFeedbackList = new List<PrintDetail> { detail } });
            Assert.False(new HTKYApi.HTKYFeedbackResponse(client.DoExecute(cancel), "H9001", detail.mailNo).IsError);
            Assert.True(new HTKYApi.HTKYFeedbackResponse(client.DoExecute(cancel), "H9001", detail.mailNo).IsError);
        }

        // DlgPrintUC: the SOAP push gives number and destination; a cancel succeeds once, the second is refused.
        [Fact]
        public void UcOrderIsPushedAndCancelledOnce()
        {
            UCExpressApi.UCExpressOrderInfoPushRequest order = new UCExpressApi.UCExpressOrderInfoPushRequest
            {
                orderCode = "U9001", senderName = "张三", senderMobile = "13800000000", senderProvince = "上海市", senderCity = "上海市", senderCounty = "青浦区",
                senderAddress = "示例路1号", receiverName = "李四", receiverMobile = "13900000000", receiverProvince = "浙江省", receiverCity = "杭州市",
                receiverCounty = "西湖区", receiverAddress = "文三路1号", goodsWeight = 0.5
            };

            UCExpressApi.UCExpressOrderInfoPushResponse pushed = UCExpressApi.OrderInfoPush("customer", "code", order);
            Assert.False(pushed.IsError, pushed.ErrorMessage);
            Assert.Equal("浙江-杭州-西湖", pushed.destination);
            Assert.False(string.IsNullOrEmpty(pushed.billCode));

            Assert.Equal(pushed.billCode, UCExpressApi.OrderCancel("customer", "code", "U9001").billCode);
            UCExpressApi.UCExpressOrderCancelResponse again = UCExpressApi.OrderCancel("customer", "code", "U9001");
            Assert.True(again.IsError);
            Assert.Equal("S0013", again.ErrorCode);
        }

        // FrmExpressInput's routing marks on multi-copy sheets: TTKD's big mark per order and ZTO's mark.
        [Fact]
        public void SheetsGetTheCouriersRoutingMarks()
        {
            TTKDBigMarkRequest request = new TTKDBigMarkRequest();
            request.Address.Add(new TTKDAddress { OrderId = "T1", Province = "广东省", City = "广州市", Area = "天河区" });
            request.Address.Add(new TTKDAddress { OrderId = "T2", Province = "北京", City = "北京市", Area = "海淀区" });

            TTKDBigMarkResponse marks = TTKDApi.RequestBigMark(request);

            Assert.Equal("广东-广州-天河", marks.Data.Find(m => m.OrderId == "T1").BigMark);
            Assert.Equal("北京-北京-海淀", marks.Data.Find(m => m.OrderId == "T2").BigMark);
            Assert.Equal("浙江-杭州-西湖", ZTOApi.RequestMark("上海市", "上海市", "青浦区", "示例路1号", "浙江省", "杭州市", "西湖区", "文三路1号"));
        }
    }
}
