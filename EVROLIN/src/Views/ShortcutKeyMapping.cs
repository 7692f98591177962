/*
 * Loads the shortcut configuration and answers which action a key combination triggers. Configs
 * come from ShortcutKeyConfig.json when the read returns a list, otherwise from a built-in default
 * list. InitKeyMapping turns them into a dictionary keyed by combination. UpdateConfig writes or
 * deletes the file and then rebuilds that dictionary, so lookups follow the new settings at once.
 * GetKeyMappingModels reads the same source to build editable rows for the settings window.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace EVROLIN.Views
{
    public class ShortcutKeyMapping
    {

        /// <summary>
        /// Rebuilt from scratch by each InitKeyMapping. ShortcutKeyModel does not override
        /// object.Equals, so keys compare by the struct's default field-by-field equality, not by
        /// its Equals overload.
        /// </summary>
        private Dictionary<ShortcutKeyModel, ShortcutKeyAction> configDictionary;

        /// <summary>
        /// A relative name; File.Delete resolves it against the current working directory.
        /// </summary>
        private const string configFileName = "ShortcutKeyConfig.json";

        private ShortcutKeyMapping()
        {
            InitKeyMapping();
        }

        public void Init()
        {

        }
        public ShortcutKeyAction? GetKeyAction(ShortcutKeyModel keyModel)
        {
            // Returns null when the combination has no action, e.g. an unassigned key.
            if (!configDictionary.ContainsKey(keyModel))
                return null;
            return configDictionary[keyModel];
        }
        public void UpdateConfig(List<ShortcutKeyItemModel> datas)
        {
            // Passing null deletes the saved file, which is what the settings window's reset
            // button does. A non-null list is serialized and saved in its place.
            if (datas == null)
            {
                System.IO.File.Delete(configFileName);
            }
            else
            {
                var json = SharedClass.Json.ToJson(datas);
                SharedClass.Json.SaveJson(configFileName, json);
            }
            // Rebuilding after the write keeps GetKeyAction in step with what was just saved.
            InitKeyMapping();
        }

        public List<ShortcutKeyItemModel> GetKeyMappingModels()
        {
            // Each call builds new row objects from a fresh read, so rows from an earlier call are
            // not shared.
            return CreatShortcutKeyConfigs().Select(x => new ShortcutKeyItemModel(x)).ToList();
        }

        /// <summary>
        /// The instance the settings window uses; each instance reads the config once in its
        /// constructor.
        /// </summary>
        public static ShortcutKeyMapping Instance = new ShortcutKeyMapping();

        private void InitKeyMapping()
        {
            configDictionary?.Clear();
            configDictionary = new Dictionary<ShortcutKeyModel, ShortcutKeyAction>();
            var configs = CreatShortcutKeyConfigs();
            foreach (var config in configs)
            {
                // Empty models are skipped, e.g. both SplitLine entries, whose default from
                // GetDefaultShortcutKey has no key and no modifiers.
                if (config.KeyModel.IsNullValue())
                    continue;
                // When combinations repeat, the first config in list order wins and the later ones
                // stay unmapped.
                if (configDictionary.ContainsKey(config.KeyModel))
                    continue;
                configDictionary.Add(config.KeyModel, config.KeyAction);
            }
        }

        private List<ShortcutKeyConfig> CreatShortcutKeyConfigs()
        {
            var _configs = SharedClass.Json.ReadFile<List<ShortcutKeyConfig>>(configFileName);
            // A non-null list from the file is used as is, even if it lacks some actions.
            if (_configs != null)
                return _configs;
            return new List<ShortcutKeyConfig>()
            {
                new ShortcutKeyConfig(ShortcutKeyAction.HomeKey),
             new ShortcutKeyConfig( ShortcutKeyAction.BackKey),
                new ShortcutKeyConfig(        ShortcutKeyAction.MultitaskingView),
                  new ShortcutKeyConfig(   ShortcutKeyAction.SplitLine),
                   new ShortcutKeyConfig(  ShortcutKeyAction.ControlCenter),
                   new ShortcutKeyConfig(  ShortcutKeyAction.NotificationCenter),
                   new ShortcutKeyConfig(  ShortcutKeyAction.SplitLine),
                   new ShortcutKeyConfig(  ShortcutKeyAction.Recorded),
                   new ShortcutKeyConfig(  ShortcutKeyAction.ScreenCapture),
                    new ShortcutKeyConfig( ShortcutKeyAction.MirrorMute),
                   new ShortcutKeyConfig(  ShortcutKeyAction.MirrorVolumeIncrease),
                    new ShortcutKeyConfig( ShortcutKeyAction.MirrorVolumeDecrease),
            };
        }
        /// <summary>
        /// A separate instance with its own dictionary; UpdateConfig on Instance rebuilds only
        /// Instance's dictionary.
        /// </summary>
        public readonly static ShortcutKeyMapping shortcutKeyMapping = new ShortcutKeyMapping();

        /// <summary>
        /// HomeKey defaults to bare Escape and BackKey to the right mouse button. Actions without a
        /// case, such as SplitLine, get an empty model.
        /// </summary>
        public static ShortcutKeyModel GetDefaultShortcutKey(ShortcutKeyAction _action)
        {
            switch (_action)
            {
                case ShortcutKeyAction.HomeKey:
                    return new ShortcutKeyModel()
                    {
                        Key = Key.Escape
                    };
                case ShortcutKeyAction.BackKey:
                    return new ShortcutKeyModel()
                    {
                        RightButton = true
                    };
                case ShortcutKeyAction.MultitaskingView:
                    return new ShortcutKeyModel()
                    {
                        Modifiers = ModifierKeys.Alt,
                        Key = Key.M,
                    };
                case ShortcutKeyAction.ControlCenter:
                    return new ShortcutKeyModel()
                    {
                        Modifiers = ModifierKeys.Alt,
                        Key = Key.C,
                    };
                case ShortcutKeyAction.NotificationCenter:
                    return new ShortcutKeyModel()
                    {
                        Modifiers = ModifierKeys.Alt,
                        Key = Key.N,
                    };
                case ShortcutKeyAction.Recorded:
                    return new ShortcutKeyModel()
                    {
                        Modifiers = ModifierKeys.Shift | ModifierKeys.Alt,
                        Key = Key.G,
                    };

                case ShortcutKeyAction.ScreenCapture:
                    return new ShortcutKeyModel()
                    {
                        Modifiers = ModifierKeys.Shift | ModifierKeys.Alt,
                        Key = Key.S,
                    };

                case ShortcutKeyAction.MirrorMute:
                    return new ShortcutKeyModel()
                    {
                        Modifiers = ModifierKeys.Alt,
                        Key = Key.F8,
                    };
                case ShortcutKeyAction.MirrorVolumeIncrease:
                    return new ShortcutKeyModel()
                    {
                        Modifiers = ModifierKeys.Alt,
                        Key = Key.F10,
                    };
                case ShortcutKeyAction.MirrorVolumeDecrease:
                    return new ShortcutKeyModel()
                    {
                        Modifiers = ModifierKeys.Alt,
                        Key = Key.F9,
                    };

            }
            return new ShortcutKeyModel();
        }
    }
}
