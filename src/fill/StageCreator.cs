/*
 * Builds a stage's panel grid. After the chainable setters supply level, stage number, parent and
 * prefab, Create loads the stage file from Resources and decrypts it through AesCryptography with
 * this class's key and IV. It parses the file as a JSON array of number rows and places one panel
 * per positive number. It also records the panel count, grid size and start panel. Clear destroys
 * every panel made so far.
 */
using LitJson;
using BelravioLegacy;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

namespace fill
{
    public class StageCreator
    {
        private const string CryptKey = "CRYPT_KEY_PLACEHOLDER";
        private const string CryptIV = "CRYPT_IV_PLACEHOLDER";

        private int stageLevel;
        private int stageNumber;
        private Transform parent;
        private GameObject prefabPanel;
        /// <summary>
        /// Create only appends, so panels from an earlier Create remain until Clear destroys them
        /// all.
        /// </summary>
        private readonly List<GameObject> panelList = new List<GameObject>();

        public int CountPanel
        {
            get;
            private set;
        }

        public Panel StartPanel
        {
            get;
            private set;
        }

        public Vector2 MatrixPanel
        {
            get;
            private set;
        }

        public StageCreator SetStageLevel(int stageLevel)
        {
            this.stageLevel = stageLevel;
            return this;
        }

        public StageCreator SetStageNumber(int stageNumber)
        {
            this.stageNumber = stageNumber;
            return this;
        }

        public StageCreator SetParent(Transform parent)
        {
            this.parent = parent;
            return this;
        }

        public StageCreator SetPrefab(GameObject prefabPanel)
        {
            this.prefabPanel = prefabPanel;
            return this;
        }

        public void Create()
        {
            var items = ReadStageData();

            // Width comes from the first row and height from the row count. First() throws if the
            // data has no rows.
            MatrixPanel = new Vector2(items.First().Count, items.Count);
            this.CountPanel = 0;

            int posY = 0;
            foreach (List<int> item in items)
            {
                int posX = 0;
                foreach (int num in item)
                {
                    // Zero or negative cells stay empty, but posX still advances so columns stay
                    // aligned. For example, row 1, 0, 2 places panels at x 0 and 2, and the one at
                    // x 0 is the start.
                    if (num > 0)
                    {
                        var panelObject = UnityEngine.Object.Instantiate(prefabPanel);
                        panelObject.transform.position = new Vector2(posX, posY);
                        panelObject.transform.parent = parent;

                        panelObject.GetComponent<Panel>().OrderNum = num;

                        CountPanel++;
                        panelList.Add(panelObject);

                        if (num == 1)
                        {
                            StartPanel = panelObject.GetComponent<Panel>();
                        }
                    }
                    posX++;
                }
                posY++;
            }
        }

        public void Clear()
        {
            panelList.ForEach(gameObj => Object.Destroy(gameObj));
            panelList.Clear();

            stageLevel = 0;
            // CountPanel, StartPanel and MatrixPanel keep their values until the next Create.
            stageNumber = 0;
        }

        private List<List<int>> ReadStageData()
        {
            var path = string.Format("StageData/Level{0}/{1}", stageLevel, stageNumber);
            // If no asset exists at the path, Resources.Load returns null and the bytes access
            // below throws.
            var resource = Resources.Load(path) as TextAsset;

            var localCache = DecryptLocalizeFile(resource.bytes);
            var data = JsonMapper.ToObject(localCache);

            var stage = new List<List<int>>();
            for (int i = 0; i < data.Count; i++)
            {
                var colorNums = data[i];
                var horizontalColorNums = new List<int>();
                for (int j = 0; j < colorNums.Count; j++)
                {
                    int num = (int)colorNums[j];
                    horizontalColorNums.Add(num);
                }
                stage.Add(horizontalColorNums);
            }
            Resources.UnloadAsset(resource);

            // Reversed so the file's first row gets the highest posY and appears on top. With
            // three rows, it lands at y 2.
            stage.Reverse();
            return stage;
        }

        /// <summary>
        /// 階層データ暗号化（静的にして、エディタから呼び出せるように）
        /// </summary>
        public static byte[] EncryptLocalizeFile(string json)
        {
            // Uses the same key and IV as DecryptLocalizeFile, so its output reads back through
            // ReadStageData.
            return BelravioLegacy.AesCryptography.Encrypt(Encoding.UTF8.GetBytes(json), CryptKey, CryptIV);
        }

        public static string DecryptLocalizeFile(byte[] data)
        {
            var decryptedBuffer = BelravioLegacy.AesCryptography.Decrypt(data, CryptKey, CryptIV);
            // Trailing zero characters in the decrypted buffer are trimmed so the JSON parser sees
            // only the text.
            return Encoding.UTF8.GetString(decryptedBuffer).TrimEnd('\0');
        }
    }
}
