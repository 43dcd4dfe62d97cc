/*
 * Connects to a RabbitMQ broker and hands incoming messages to the police and room-state services.
 * A single instance is built when the class is first used. Its constructor downloads the
 * connection settings, decrypts them with Encryption.AesDecrypt and, on success, builds a
 * ConnectionFactory and sets mqEnable. Start runs StartListen on a new thread, which opens one
 * connection and one channel and attaches both consumers to it. Each consumer is skipped when its
 * PubCom switch is "0", and every delivered message goes to a newly created service object.
 */
using Newtonsoft.Json;
using PmsPlus.mainService.server;
using RabbitMQ.Client;
using RabbitMQ.Client.Events;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace PmsPlus.mainService
{
    public class MqListener
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(MqListener));

        private readonly string _hostName;
        private readonly string _password;
        private readonly int _port;
        private readonly string _userName;
        private readonly string _virtualHost;

        /// <summary>
        /// Any failure in download, decryption, JSON parsing or a missing config key ends in the
        /// catch, which shows a message box and leaves mqEnable false, so StartListen later does
        /// nothing. The HTTP call blocks on Result during type initialisation.
        /// </summary>
        private MqListener()
        {
            mqEnable = false;
            try
            {
                // The now value changes on each run, so every request uses a distinct URL.
                string url = $"{Consts.MqConfigURL}?now={DateTime.UtcNow}";
                var encryptionConfig = new HttpClient().GetStringAsync(url).Result;
                encryptionConfig = Encryption.AesDecrypt(encryptionConfig);
                log.Info("mq config received");

                var dictionary = JsonConvert.DeserializeObject<Dictionary<string, string>>(encryptionConfig);

                _password = dictionary["password"];
                _port = Convert.ToInt32(dictionary["port"]);
                _hostName = dictionary["hostName"];
                _userName = dictionary["userName"];
                _virtualHost = dictionary["virtualHost"];
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.Message);
                MessageBox.Show("模块出现异常情况, 请联系软件开发商");
                return;
            }

            if (ConnectionFactory != null)
            {
                return;
            }

            ConnectionFactory = new ConnectionFactory
            {
                HostName = _hostName,
                Port = _port,
                Protocol = Protocols.AMQP_0_9_1,
                Password = _password,
                UserName = _userName,
                VirtualHost = _virtualHost,
                AutomaticRecoveryEnabled = true
            };
            mqEnable = true;
        }

        public ConnectionFactory ConnectionFactory { get; }

        public bool mqEnable { get; }

        /// <summary>
        /// Returns the instance built by the static field initialiser; its constructor has already
        /// run, and may have failed, by the time this returns.
        /// </summary>
        public static MqListener GetInstance()
        {
            return mqListener;
        }

        /// <summary>
        /// Each call starts another thread and, when enabled, another connection; errors raised
        /// inside that thread are handled in StartListen, not here.
        /// </summary>
        public void Start()
        {
            try
            {
                var thread = new Thread(StartListen);
                thread.Start();
            }
            catch (Exception e)
            {
                Trace.WriteLine(e);
                MessageBox.Show("对接公安模块出现异常情况, 请联系软件开发商");
            }
        }

        private static readonly MqListener mqListener = new MqListener();

        private void StartListen()
        {
            if (!mqEnable) return;
            try
            {
                // Both consumers share this one channel, and the connection is not kept in a
                // field.
                var channel = ConnectionFactory.CreateConnection().CreateModel();

                PoliceConsumer(channel);
                ThirdProductConsumer(channel);
            }
            catch (Exception e)
            {
                Trace.WriteLine(e);
                MessageBox.Show("对接公安模块出现异常情况, 请联系软件开发商");
                return;
            }

            log.Info("start mqlistener success");
        }

        private void PoliceConsumer(IModel channel)
        {
            Trace.WriteLine("PoliceConsumer begin");
            if (PubCom.IsOpenPolice == "0") return;

            var queue = "ELRATRA_" + PubCom.HotelCode;
            channel.QueueDeclare(queue, false, false, false, null);

            var consumer = new EventingBasicConsumer(channel);
            consumer.Received += (model, ea) =>
            {
                // The body is decoded as UTF-8 and decrypted before it reaches
                // PoliceConnectService; exceptions thrown by this handler are not caught here.
                var message = Encoding.UTF8.GetString(ea.Body);
                log.Info(message);

                var body = Encryption.AesDecrypt(message);
                log.Info(body);
                new PoliceConnectService().OnTextFrame(body);
            };

            // With autoAck true, each message counts as acknowledged on delivery and is not
            // redelivered if the handler throws.
            channel.BasicConsume(queue, true, consumer);
            log.Info("PoliceConsumer end");
        }

        private void ThirdProductConsumer(IModel channel)
        {
            if (PubCom.IsOpenKeKong == "0") return;
            var roomState = new EventingBasicConsumer(channel);

            // QueueDeclare with no arguments creates a server-named queue. It is bound to
            // amq.topic with routing key ROOMSTATE_ plus the hotel code, so only this hotel's
            // room-state messages arrive, and these are passed on without decryption.
            var queueName = channel.QueueDeclare().QueueName;
            channel.QueueBind(queueName, "amq.topic", "ROOMSTATE_" + PubCom.HotelCode);

            roomState.Received += (model, ea) =>
            {
                var message = Encoding.UTF8.GetString(ea.Body);
                Trace.WriteLine(message);
                new ThirdProductService().OnTextFrame(message);
            };

            channel.BasicConsume(queueName, true, roomState);
        }
    }
}
