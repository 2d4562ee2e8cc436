/*
 * Loads the binary config tables, reads the client config from a string entry, starts the state
 * machine, registers game modules and the home-scene controller, then registers network protocols.
 * All of this happens in Start. Enter then switches to the login state, so Start must run first
 * because it is where the state factory is handed to StateManager. The nested CSer adapter routes
 * table serialization to the DeBinary and DeJson serializers.
 */
using config;
using DeBinary;
using DeJson;
using garderel.tab;
using garderel.pps;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.IO;
using System;

namespace garderel.LSharpScript
{
	public class HotcodeFramework
	{
        readonly HttpNetwork m_httpNet = new HttpNetwork();
        readonly CSVTableManager m_csvManager = new CSVTableManager();

        public void Start()
        {
            // The tables are loaded before anything else in Start, and the very next line already
            // reads a string through CodeStr.
            byte[] bytes = File.ReadAllBytes(Framework.configPath);
            CSingleton<CSVTableManager>.Inst().LoadBinaryZipFile(bytes, new CSer(), false);

            Global.cconf = DeJson.Serializer.Read<CConf>(CodeStr.StrValue(CodeError.CConf));
            
            // The factory maps a state type number to a new state object: Login gives LoginState
            // and Main gives MainState. Any other value returns null.
            Singleton<StateManager>.Inst().StartGame(new LoadingManager(), (type) =>
            {
                switch (type)
                {
                    case StateType.Login: return new LoginState();
                    case StateType.Main: return new MainState();
                }
                return null;
            });

            Singleton<ModuleManager>.Inst().Regist(new AchieveModule());
            Singleton<ModuleManager>.Inst().Regist(new PlayerModule());
            Singleton<ModuleManager>.Inst().Regist(new ComMsgModule());
            Singleton<ModuleManager>.Inst().Regist(new TaskModule());
            Singleton<ModuleManager>.Inst().Regist(new HighLightModule());
            Singleton<ModuleManager>.Inst().Regist(new FriendModule());
            Singleton<ModuleManager>.Inst().Regist(new EstateModule());
            Singleton<ModuleManager>.Inst().Regist(new ExchangeRMBMoudle());

            Singleton<ModuleManager>.Inst().Regist(new ActivityModule());
            Singleton<ControllerManager>.Inst().Regist(new HomeSceneManager());

            // Net.NetHelper.factory reads Net.Protos.manager only after this constructor and both
            // Register calls have run, so keep these lines in this order.
            new Net.Protos(null);
            ProtoReg.Register();
            _ProtoImpls.Register();

            Net.NetHelper.factory = Net.Protos.manager;

            var debugWindow = GameObject.FindObjectOfType<DebugWindow>();
            // UnityEngine.Object's bool conversion is false both when no DebugWindow exists in the
            // scene and when it has been destroyed, so hiding is skipped in both cases.
            if (debugWindow)
            {
                Util.UnityHelper.Show(debugWindow, false);

            }
        }

        public void Stop()
        {
        }

        public void Enter()
        {
			// The Login type number goes through the factory registered in Start, which creates a
			// LoginState.
			Singleton<StateManager>.Instance.Change(StateType.Login, null);
        }

        /// <summary>
        /// Adapter handed to LoadBinaryZipFile. Binary reads and writes go to DeBinary.Serializer,
        /// and JSON text goes to DeJson.Serializer.
        /// </summary>
        class CSer : Util.ICfgSerializer
        {
            public object Read(Type type, Util.IStream os)
            {
                return DeBinary.Serializer.Read(type, os);
            }

            public void Write(object value, Util.IStream os)
            {
                DeBinary.Serializer.Write(value, os);
            }

            public object JsonRead(Type type, string json)
            {
                return DeJson.Serializer.Read(type, json);
            }

            public string JsonWrite(object value)
            {
                return DeJson.Serializer.Write(value);
            }
        }
    }
}
