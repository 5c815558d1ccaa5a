/*
 * Wraps a line-based serial port for sending commands, set to 19200 baud with no handshaking. Each
 * received line is added to a buffer, and that buffer is cleared when a transmission finishes.
 * TransactCmd passes a command to Transact and returns its result.
 */
using System;
using System.Text;

namespace PhoneTest
{
    public class Com : JH.CommBase.CommLine
    {
        public string ReceiveBuffer
        {
            get { return m_sRecvBuffer.ToString(); }
        }
        private String m_sPort = null;
        private StringBuilder m_sRecvBuffer = null;

        /// <summary>
        /// Leaves the port name and buffer null; only the other constructor creates the buffer.
        /// </summary>
        public Com() { }
        public Com(String pi_sPort)
        {
            m_sPort = pi_sPort;
            m_sRecvBuffer = new StringBuilder();
        }

        protected override JH.CommBase.CommBase.CommBaseSettings CommSettings()
        {
            JH.CommBase.CommLine.CommLineSettings cbs = new JH.CommBase.CommLine.CommLineSettings();
            cbs.SetStandard(m_sPort, 19200, JH.CommBase.CommBase.Handshake.none);
            // Incoming lines end at CR, and each sent string is followed by CR then LF.
            cbs.rxTerminator = JH.CommBase.CommBase.ASCII.CR;
            cbs.txTerminator = new JH.CommBase.CommBase.ASCII[] { JH.CommBase.CommBase.ASCII.CR, JH.CommBase.CommBase.ASCII.LF };
            this.Setup(cbs);

            return cbs;
        }

        protected override bool AfterOpen()
        {
            return base.AfterOpen();
        }

        protected override void OnBreak()
        {
            base.OnBreak();
        }

        protected override void OnStatusChange(JH.CommBase.CommBase.ModemStatus mask, JH.CommBase.CommBase.ModemStatus state)
        {
            base.OnStatusChange(mask, state);
        }

        protected override void OnRxLine(string s)
        {
            // Lines are joined with no separator between them.
            m_sRecvBuffer.Append(s);
            base.OnRxLine(s);
        }

        protected override void OnTxDone()
        {
            // After this, ReceiveBuffer holds only input received since the last send finished.
            m_sRecvBuffer = new StringBuilder();
            base.OnTxDone();
        }

        public string TransactCmd(String pi_sCmd)
        {
                try
            {
                return base.Transact(pi_sCmd);
            }
            catch (JH.CommBase.CommPortException cpex)
            {
                // The caught exception becomes the inner exception under the fixed receive-thread
                // message.
                throw new JH.CommBase.CommPortException(cpex);
            }
        }

        public void SendCmd(String pi_sCmd)
        {
            base.Send(pi_sCmd);
        }
    }
}
