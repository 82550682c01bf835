using System;
using WebSocketSharp;
using WebSocketSharp.Server;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// The older websocket-sharp server surface the decrypt dialogs are written against (AddService, OnError), on
    /// the served library's WebSocketServer.
    /// </summary>
    public class WebSocketServer : WebSocketSharp.Server.WebSocketServer
    {
        public event EventHandler<WebSocketSharp.ErrorEventArgs> OnError;

        public WebSocketServer(string url) : base(url)
        {
        }

        public void AddService<T>(string path) where T : WebSocketService, new()
        {
            AddWebSocketService<T>(path, service => service.server = this);
        }

        internal void RaiseError(WebSocketSharp.ErrorEventArgs e)
        {
            EventHandler<WebSocketSharp.ErrorEventArgs> handler = OnError;
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }

    /// <summary>
    /// The older service base class: messages and closes come with a sender, errors go to the server's OnError.
    /// </summary>
    public class WebSocketService : WebSocketBehavior
    {
        internal WebSocketServer server;

        protected override void OnMessage(MessageEventArgs e)
        {
            OnMessage(this, e);
        }

        protected virtual void OnMessage(object sender, MessageEventArgs e)
        {
        }

        protected override void OnClose(CloseEventArgs e)
        {
            OnClose(this, e);
        }

        protected virtual void OnClose(object sender, CloseEventArgs e)
        {
        }

        protected override void OnError(WebSocketSharp.ErrorEventArgs e)
        {
            server.RaiseError(e);
        }
    }
}
