/*
 * Builds a zip of the images in a named Eagle folder, using the Eagle HTTP API on localhost and
 * reading the image files from the library on disk. A click saves the form to settings.xml and
 * confirms any overwrite. It then resolves the folder name to an id, lists that folder's items and
 * maps each to a file path, asks the optional PNG and WebP questions, and writes a flat archive,
 * converting to WebP with ImageMagick when chosen. The static imgCount and webpQuality are shared
 * between the form and the static pipeline: loading settings sets the quality, and a finished zip
 * sets the count that the button handler shows. The zip name box is read as underscore-separated
 * segments; the two radio groups are set from its first two segments at load and rewrite those
 * segments when changed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using ImageMagick;
using System.Linq;
namespace EagleZip
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Starts true so that the radio buttons set in Form1_Load do not trigger replace_kanojyo
        /// or replace_rate, which would rewrite the name they were just read from. Form1_Load
        /// clears it on every path.
        /// </summary>
        private bool isInitializing = true;
        /// <summary>
        /// A relative path, so it resolves against the process's current working directory and not
        /// necessarily the executable's folder.
        /// </summary>
        private const string SettingsFile = "settings.xml";
        /// <summary>
        /// Every API call below appends its route to this base, for example "/folder/list" or
        /// "/library/info".
        /// </summary>
        private const string EAGLE_API_BASE = "http://localhost:41595/api";
        /// <summary>
        /// A single shared client reused by all three API calls instead of one per request.
        /// </summary>
        private static readonly HttpClient httpClient = new HttpClient();
        /// <summary>
        /// Static because the static CreateZipFile sets it. It holds the size of the last
        /// successfully zipped image list, which the button handler displays after the await.
        /// </summary>
        static int imgCount = 0;
        /// <summary>
        /// Read by ConvertImageToWebp for both the ImageMagick and the System.Drawing encoders.
        /// LoadSettings overwrites it only with a value in 1..100, and SaveSettings writes it back
        /// unchanged.
        /// </summary>
        static int webpQuality = 85;

        public Form1()
        {
            // Must run before LoadSettings, which writes into the text boxes and check boxes that
            // this call creates.
            InitializeComponent();
            LoadSettings();
        }

        /// <summary>
        /// Runs after the constructor has loaded the saved name. It selects the radio buttons that
        /// match that name, so the groups agree with the text without changing it.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            string txt = txtZipName.Text;
            if (!string.IsNullOrEmpty(txt))
            {
                // Split always returns at least one element, so the first block runs for any
                // non-empty text. For "X_R18_01", parts is ["X", "R18", "01"].
                string[] parts = txt.Split('_');
                if (parts.Length >= 1)
                {
                    // Each Checked assignment below raises CheckedChanged. The flag makes the
                    // handlers return early, so the name is not rewritten while it is being
                    // parsed.
                    isInitializing = true;
                    // Contains, not equality, so a first segment with extra characters around the
                    // label still matches. A segment with no known label falls back to the first
                    // button.
                    if (parts[0].Contains("寧々"))
                        rdo_nene.Checked = true;
                    else if (parts[0].Contains("凛子"))
                        rdo_rinko.Checked = true;
                    else if (parts[0].Contains("愛花"))
                        rdo_manaka.Checked = true;
                    else
                        rdo_nene.Checked = true;
                    isInitializing = false;
                }
                if (parts.Length >= 2)
                {
                    isInitializing = true;
                    // R18G is tested before R18 because "R18G" also contains "R18". With only one
                    // segment the rating radios keep their designer default.
                    if (parts[1].Contains("R18G"))
                        rdo_r18g.Checked = true;
                    else if (parts[1].Contains("R18"))
                        rdo_r18.Checked = true;
                    else if (parts[1].Contains("R15"))
                        rdo_r15.Checked = true;
                    isInitializing = false;
                }
            }
            else
            {
                // isInitializing is still true from the field initializer here, so this assignment
                // leaves the empty name empty.
                rdo_nene.Checked = true;
                isInitializing = false;
            }
        }

        /// <summary>
        /// Leaves every control at its designer value when the file is absent. In that case the
        /// quality label keeps its "*" and webpQuality stays 85.
        /// </summary>
        private void LoadSettings()
        {
            try
            {
                if (File.Exists(SettingsFile))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(SettingsFile);

                    // The "//" XPath finds the element at any depth, and a missing element becomes
                    // an empty string rather than null.
                    txtEagleFolder.Text = doc.SelectSingleNode("//EagleFolder")?.InnerText ?? "";
                    txtZipTarget.Text = doc.SelectSingleNode("//ZipTarget")?.InnerText ?? "";
                    txtZipName.Text = doc.SelectSingleNode("//ZipName")?.InnerText ?? "";

                    string webpSetting = doc.SelectSingleNode("//ConvertToWebp")?.InnerText ?? "false";
                    // The return value is ignored, so text that does not parse as a bool leaves
                    // the out value false and the box unchecked.
                    bool.TryParse(webpSetting, out bool convertToWebp);
                    chk_webp.Checked = convertToWebp;

                    string pngSetting = doc.SelectSingleNode("//CheckPng")?.InnerText ?? "false";
                    bool.TryParse(pngSetting, out bool enablePngCheck);
                    chk_png.Checked = enablePngCheck;

                    // WebP品質の読み込み
                    string qualitySetting = doc.SelectSingleNode("//WebpQuality")?.InnerText ?? "85";
                    // Out-of-range values fall back to 85, just as non-numbers do. For example,
                    // "0" or "150" both give 85, while "70" is kept.
                    if (int.TryParse(qualitySetting, out int quality) && quality >= 1 && quality <= 100)
                    {
                        webpQuality = quality;
                    }
                    else
                    {
                        webpQuality = 85; // デフォルト値を設定
                    }

                    Console.WriteLine($"WebP品質設定: {webpQuality}");
                    // Shows the quality actually in use, after the range check.
                    lblWebpQuarity.Text = webpQuality.ToString();
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as malformed XML, is reported here. Controls already assigned
                // before the failure keep their loaded values.
                MessageBox.Show("設定の読み込みエラー: " + ex.Message);
            }
        }

        /// <summary>
        /// Rebuilds the file from scratch with one element per setting under a Settings root, in
        /// the element names LoadSettings looks for. Save exceptions are not caught here and reach
        /// the button handler's catch.
        /// </summary>
        private void SaveSettings()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("Settings");

            XmlElement eagleFolderElem = doc.CreateElement("EagleFolder");
            eagleFolderElem.InnerText = txtEagleFolder.Text;
            root.AppendChild(eagleFolderElem);

            XmlElement zipTargetElem = doc.CreateElement("ZipTarget");
            zipTargetElem.InnerText = txtZipTarget.Text;
            root.AppendChild(zipTargetElem);

            XmlElement zipNameElem = doc.CreateElement("ZipName");
            zipNameElem.InnerText = txtZipName.Text;
            root.AppendChild(zipNameElem);

            XmlElement webpElem = doc.CreateElement("ConvertToWebp");
            webpElem.InnerText = chk_webp.Checked.ToString();
            root.AppendChild(webpElem);

            XmlElement pngElem = doc.CreateElement("CheckPng");
            pngElem.InnerText = chk_png.Checked.ToString();
            root.AppendChild(pngElem);

            XmlElement qualityElem = doc.CreateElement("WebpQuality");
            qualityElem.InnerText = webpQuality.ToString();
            root.AppendChild(qualityElem);

            doc.AppendChild(root);
            // Overwrites settings.xml in the working directory; the same relative path is used by
            // LoadSettings.
            doc.Save(SettingsFile);
        }

        /// <summary>
        /// async void, so any exception escaping the try would not reach a caller. Everything after
        /// validation is therefore wrapped. The await resumes on the UI thread, which allows the
        /// later MessageBox and label updates.
        /// </summary>
        private async void btnCreateZip_Click(object sender, EventArgs e)
        {
            lbl_imgCount.Text = "*";
            string eagleFolder = txtEagleFolder.Text;
            string zipTarget = txtZipTarget.Text;
            string zipName = txtZipName.Text;

            // All three inputs are required; whitespace-only values count as empty.
            if (string.IsNullOrWhiteSpace(eagleFolder) || string.IsNullOrWhiteSpace(zipTarget) || string.IsNullOrWhiteSpace(zipName))
            {
                MessageBox.Show("全ての設定を入力してください。");
                return;
            }

            try
            {
                // Runs before the overwrite prompt and before any API call, so the settings are
                // persisted even when the user cancels or the zip later fails.
                SaveSettings();

                // The ".zip" extension is always appended to the typed name, matching the fixed
                // label beside the name box.
                string outputZip = Path.Combine(zipTarget, zipName + ".zip");

                // ファイルが存在する場合の確認ダイアログ
                if (File.Exists(outputZip))
                {
                    // 警告音を再生
                    System.Media.SystemSounds.Exclamation.Play();

                    // OKCancel with OK meaning overwrite. Closing the dialog also counts as not OK
                    // and aborts.
                    var result = MessageBox.Show(
                        $"すでにファイルが存在します:\n{outputZip}\n\n上書きしますか?",
                        "確認",
                        MessageBoxButtons.OKCancel,
                        MessageBoxIcon.Exclamation);

                    if (result != DialogResult.OK)
                    {
                        // キャンセルが押された場合は処理を中止
                        return;
                    }

                    // 既存ファイルはZIPを書き込む時点で上書きする（後の確認でキャンセルしても残る）
                }

                // Folder lookup, image listing, prompts and zipping all happen inside this call.
                // Not-found and API errors arrive here as exceptions, while zip-writing errors are
                // reported inside CreateZipFile.
                await CreateZipFromVirtualFolder(eagleFolder, outputZip, chk_webp.Checked, chk_png.Checked);
                // imgCount is set only when CreateZipFile finishes writing an archive.
                lbl_imgCount.Text = imgCount.ToString();
            }
            catch (Exception ex)
            {
                MessageBox.Show("エラー: " + ex.Message);
            }
        }

        /// <summary>
        /// Chains the steps in order: name to id, id to file paths, the PNG prompt, the WebP
        /// prompt, and then the zip. Any cancel returns before a file is created.
        /// </summary>
        public static async Task CreateZipFromVirtualFolder(string virtualFolderName, string outputZipPath, bool enableWebpConversion, bool enablePngCheck)
        {
            // フォルダ名からIDを取得
            string folderId = await GetFolderIdByName(virtualFolderName);
            Console.WriteLine("取得したフォルダID: " + folderId);

            // 仮想フォルダ内の画像一覧を取得
            List<string> imagePaths = await GetImagePathsFromFolder(folderId);
            Console.WriteLine($"取得した画像数: {imagePaths.Count}");
            // An empty folder ends here with an information box, so CreateZipFile never receives
            // an empty list from this path.
            if (imagePaths.Count == 0)
            {
                MessageBox.Show("画像がありません。", "完了", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // PNGファイルチェック
            if (enablePngCheck)
            {
                // Only the path extension is tested, case-insensitively; file contents are not
                // inspected.
                var pngFiles = imagePaths.Where(p => p.EndsWith(".png", StringComparison.OrdinalIgnoreCase)).ToList();
                if (pngFiles.Count > 0)
                {
                    // 警告音を再生
                    System.Media.SystemSounds.Exclamation.Play();

                    var result = MessageBox.Show(
                        $"PNG画像が{pngFiles.Count}枚含まれています。\n\n処理を続行しますか?\n\n※OKを押すと続行します。\n※キャンセルを押すと処理を中止します。",
                        "確認",
                        MessageBoxButtons.OKCancel,
                        MessageBoxIcon.Question);

                    if (result != DialogResult.OK)
                    {
                        Console.WriteLine("ユーザーによりキャンセルされました（PNG検出）。");
                        return;  // ZIP作成処理を中止
                    }
                }
            }

            // WebP変換確認処理（WebP以外の画像が含まれている場合のみ）
            bool convertToWebp = false;
            if (enableWebpConversion)
            {
                // WebP files themselves never trigger the prompt. When every image is already
                // .webp, convertToWebp stays false and the files are copied unchanged.
                var nonWebpFiles = imagePaths.Where(p => !p.EndsWith(".webp", StringComparison.OrdinalIgnoreCase)).ToList();
                if (nonWebpFiles.Count > 0)
                {
                    // Lists each distinct lower-cased extension once. For [a.PNG, b.jpg, c.png]
                    // this gives ".png, .jpg".
                    string fileTypes = string.Join(", ", nonWebpFiles.Select(p => Path.GetExtension(p).ToLower()).Distinct());

                    // 警告音を再生
                    System.Media.SystemSounds.Exclamation.Play();

                    var result = MessageBox.Show(
                        $"WebP以外の画像が{nonWebpFiles.Count}枚含まれています。\n({fileTypes})\n\nこれらの画像をWebPに変換して保存しますか?\n\n※OKを押すとWebPに変換されます。\n※キャンセルを押すと処理を中止します。",
                        "確認",
                        MessageBoxButtons.OKCancel,
                        MessageBoxIcon.Question);

                    if (result != DialogResult.OK)
                    {
                        Console.WriteLine("ユーザーによりキャンセルされました。");
                        return;
                    }
                    // Conversion is enabled only after the user confirms. Cancel stops the whole
                    // zip rather than zipping without conversion.
                    convertToWebp = true;
                }
            }

            // CreateZipFile is synchronous and runs on the UI thread after the awaits above, so
            // the form stays busy while images are converted and written.
            CreateZipFile(imagePaths, outputZipPath, convertToWebp);
        }

        /// <summary>
        /// Fetches the whole folder tree in one request and searches it locally. It returns the id
        /// of the first folder whose name matches exactly, or throws.
        /// </summary>
        static async Task<string> GetFolderIdByName(string folderName)
        {
            try
            {
                string url = $"{EAGLE_API_BASE}/folder/list";
                Console.WriteLine($"フォルダ一覧取得 API URL: {url}");

                HttpResponseMessage response = await httpClient.GetAsync(url);
                // A non-success status throws HttpRequestException, which the catch below rewraps
                // with a folder-list message.
                response.EnsureSuccessStatusCode();

                string jsonResponse = await response.Content.ReadAsStringAsync();
                Console.WriteLine($"フォルダ一覧JSON(最初の1000文字): {jsonResponse.Substring(0, Math.Min(1000, jsonResponse.Length))}...");

                using (JsonDocument jsonDocument = JsonDocument.Parse(jsonResponse))
                {
                    JsonElement root = jsonDocument.RootElement;
                
                    // Without a "data" property, or when no folder matches, control falls through
                    // to the not-found exception. That exception is not caught by the two handlers
                    // below and propagates unchanged.
                    if (root.TryGetProperty("data", out JsonElement foldersData))
                    {
                        string result = SearchFolderRecursively(foldersData, folderName);

                        if (!string.IsNullOrEmpty(result))
                        {
                            Console.WriteLine($"フォルダ「{folderName}」のIDを発見: {result}");
                            return result;
                        }
                    }
                }
                // 上記のフォルダが見つからなかった場合、エラーを投げる
                throw new Exception($"フォルダ「{folderName}」が見つかりませんでした。");
            }
            catch (HttpRequestException httpEx)
            {
                // Rewraps as a plain Exception, so the button handler shows only its message.
                throw new Exception($"フォルダ一覧取得でAPI通信エラー: {httpEx.Message}");
            }
            catch (JsonException jsonEx)
            {
                throw new Exception($"フォルダ一覧のJSON解析エラー: {jsonEx.Message}");
            }
        }

        /// <summary>
        /// A depth-first, pre-order search: each folder's own name is checked before its children,
        /// and a folder's whole subtree is searched before its next sibling. With duplicate names,
        /// the one met first in that order wins.
        /// </summary>
        static string SearchFolderRecursively(JsonElement foldersArray, string targetFolderName)
        {
            // EnumerateArray requires the element to be a JSON array. Recursive calls are only
            // made on elements already confirmed to be arrays.
            foreach (JsonElement folder in foldersArray.EnumerateArray())
            {
                if (folder.TryGetProperty("name", out JsonElement nameElement))
                {
                    string currentFolderName = nameElement.GetString();
                    Console.WriteLine($"フォルダ検索中: {currentFolderName}");

                    // Ordinal, case-sensitive comparison, so "Cats" does not match "cats".
                    if (currentFolderName == targetFolderName)
                    {
                        // A matching folder without an "id" is not returned; the search continues
                        // into its children and later siblings.
                        if (folder.TryGetProperty("id", out JsonElement idElement))
                        {
                            return idElement.GetString();
                        }
                    }
                }

                // 子フォルダがある場合は再帰的に検索
                if (folder.TryGetProperty("children", out JsonElement childrenElement) && childrenElement.ValueKind == JsonValueKind.Array)
                {
                    // A child match stops the whole search; a null or empty result moves on to the
                    // next sibling.
                    string childResult = SearchFolderRecursively(childrenElement, targetFolderName);
                    if (!string.IsNullOrEmpty(childResult))
                    {
                        return childResult;
                    }
                }
            }

            // Null tells GetFolderIdByName that nothing matched in this array or below it.
            return null;
        }

        /// <summary>
        /// Lists the items in one folder through the API and turns each into a path inside the
        /// library on disk. It keeps only files that exist, in the order the API returns them.
        /// </summary>
        static async Task<List<string>> GetImagePathsFromFolder(string folderId)
        {
            List<string> imagePaths = new List<string>();

            try
            {
                // Eagleライブラリパスを取得
                string libraryPath = await GetEagleLibraryPath();
                Console.WriteLine($"Eagleライブラリパス: {libraryPath}");

                // The folder id is passed as a query parameter; only items the API returns for
                // this call are considered.
                string url = $"{EAGLE_API_BASE}/item/list?folders={folderId}";
                Console.WriteLine($"画像一覧取得 API URL: {url}");

                HttpResponseMessage response = await httpClient.GetAsync(url);
                response.EnsureSuccessStatusCode();

                string jsonResponse = await response.Content.ReadAsStringAsync();
                Console.WriteLine($"APIレスポンス(最初の500文字): {jsonResponse.Substring(0, Math.Min(500, jsonResponse.Length))}...");


                using (JsonDocument jsonDocument = JsonDocument.Parse(jsonResponse))
                {
                    JsonElement root = jsonDocument.RootElement;

                    if (root.TryGetProperty("data", out JsonElement itemsData))
                    {
                        foreach (JsonElement item in itemsData.EnumerateArray())
                        {
                            string itemId = "";
                            string itemName = "";
                            string itemExt = "";

                            if (item.TryGetProperty("id", out JsonElement id))
                                itemId = id.GetString();

                            if (item.TryGetProperty("name", out JsonElement name))
                                itemName = name.GetString();

                            if (item.TryGetProperty("ext", out JsonElement ext))
                                itemExt = ext.GetString();

                            // An item missing any of id, name or ext is logged and skipped, since
                            // all three are needed to build its path.
                            if (!string.IsNullOrEmpty(itemId) && !string.IsNullOrEmpty(itemName) && !string.IsNullOrEmpty(itemExt))
                            {
                                // Eagleの実際の構造: {Library}/images/{ID}.info/{name}.{ext}
                                string imagePath = Path.Combine(libraryPath, "images", $"{itemId}.info", $"{itemName}.{itemExt}");

                                // Items whose file is absent are left out of the list, so the
                                // count can be lower than the number of items the API returned.
                                if (File.Exists(imagePath))
                                {
                                    imagePaths.Add(imagePath);
                                    Console.WriteLine($"ファイル発見: {itemName}.{itemExt} -> {imagePath}");
                                }
                                else
                                {
                                    Console.WriteLine($"ファイルが見つかりません: {imagePath}");

                                    // デバッグ用: .infoフォルダの中身を表示
                                    string infoFolderPath = Path.Combine(libraryPath, "images", $"{itemId}.info");
                                    // Diagnostic only: it lists what the item folder actually
                                    // holds and does not change the result.
                                    if (Directory.Exists(infoFolderPath))
                                    {
                                        Console.WriteLine($"  .infoフォルダ内のファイル:");
                                        var files = Directory.GetFiles(infoFolderPath);
                                        foreach (var file in files)
                                        {
                                            Console.WriteLine($"    {Path.GetFileName(file)}");
                                        }
                                    }
                                    else
                                    {
                                        Console.WriteLine($"  .infoフォルダが存在しません: {infoFolderPath}");
                                    }
                                }
                            }
                            else
                            {
                                Console.WriteLine($"必要な情報が不足: ID={itemId}, Name={itemName}, Ext={itemExt}");
                            }
                        }
                    }
                }
            }
            catch (HttpRequestException httpEx)
            {
                // Rethrown like GetFolderIdByName, so the button handler shows the error instead
                // of "no images".
                Console.WriteLine($"API通信エラー: {httpEx.Message}");
                Console.WriteLine("Eagleが起動していることを確認してください。");
                throw new Exception($"画像一覧取得でAPI通信エラー: {httpEx.Message}");
            }
            catch (JsonException jsonEx)
            {
                Console.WriteLine($"JSON解析エラー: {jsonEx.Message}");
                throw new Exception($"画像一覧のJSON解析エラー: {jsonEx.Message}");
            }

            // Can be empty when the folder has no items or none of their files exist; the caller
            // treats that as "no images".
            return imagePaths;
        }

        // Eagleライブラリパス取得
        static async Task<string> GetEagleLibraryPath()
        {
            // Tries data.library.path first and then data.path. A response with neither throws,
            // and that exception is not turned into the fallback search.
            try
            {
                // ライブラリ情報取得APIエンドポイントを使用
                string url = $"{EAGLE_API_BASE}/library/info";
                Console.WriteLine($"ライブラリ情報取得 API URL: {url}");

                HttpResponseMessage response = await httpClient.GetAsync(url);
                // A non-success status throws HttpRequestException, which sends control to the
                // fallback search below.
                response.EnsureSuccessStatusCode();

                string jsonResponse = await response.Content.ReadAsStringAsync();
                Console.WriteLine($"ライブラリ情報JSON(最初の500文字): {jsonResponse.Substring(0, Math.Min(500, jsonResponse.Length))}...");

                using (JsonDocument jsonDocument = JsonDocument.Parse(jsonResponse))
                {
                    JsonElement root = jsonDocument.RootElement;

                    if (root.TryGetProperty("data", out JsonElement libraryData))
                    {
                        // ライブラリ情報からパスを取得
                        if (libraryData.TryGetProperty("library", out JsonElement library))
                        {
                            if (library.TryGetProperty("path", out JsonElement path))
                            {
                                return path.GetString();
                            }
                        }

                        // 代替パス構造をチェック
                        if (libraryData.TryGetProperty("path", out JsonElement directPath))
                        {
                            // The second shape is checked only when the nested library.path is
                            // missing.
                            return directPath.GetString();
                        }
                    }
                }

                throw new Exception("ライブラリパスをAPIから取得できませんでした。");
            }
            catch (HttpRequestException httpEx)
            {
                // Only HTTP failures reach this fallback; JSON parse errors propagate unchanged.
                Console.WriteLine($"ライブラリ情報取得でAPI通信エラー: {httpEx.Message}");

                // フォールバック: ハードコードされた可能性のあるパス
                string[] possiblePaths = {
            @"D:\AIイラスト.library",
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Eagle"),
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Eagle")
        };

                // Candidates are tried in order, and the first one containing an "images"
                // subfolder is used, because that is where item paths are built.
                foreach (string testPath in possiblePaths)
                {
                    if (Directory.Exists(Path.Combine(testPath, "images")))
                    {
                        Console.WriteLine($"フォールバックパスを使用: {testPath}");
                        return testPath;
                    }
                }

                // Carries the original HTTP message so the failure shows why the API call failed.
                throw new Exception($"ライブラリパス取得エラーとフォールバック失敗: {httpEx.Message}");
            }
        }
        /// <summary>
        /// Writes every listed file that still exists into one archive with flat entry names. On
        /// success it sets imgCount, checks the size and shows a message; any exception is shown
        /// here instead of being rethrown to the caller.
        /// </summary>
        static void CreateZipFile(List<string> imagePaths, string outputZipPath, bool convertToWebp)
        {
            // Returns without creating a file or changing imgCount.
            if (imagePaths == null || imagePaths.Count == 0)
            {
                Console.WriteLine("圧縮する画像ファイルが見つかりませんでした。");
                return;
            }

            try
            {
                // ZIPファイルの出力ディレクトリを作成
                string outputDir = Path.GetDirectoryName(outputZipPath);
                // Creates the whole missing directory chain for the chosen output folder.
                if (!Directory.Exists(outputDir))
                {
                    Directory.CreateDirectory(outputDir);
                }

                // Entries are flat: only the file name is kept and the .info folder is dropped.
                // File.Create replaces an existing archive only here, once every prompt has passed.
                using (ZipArchive archive = new ZipArchive(File.Create(outputZipPath), ZipArchiveMode.Create))
                {
                    // Entry names already used, compared as Windows compares file names.
                    HashSet<string> entryNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                    foreach (string imagePath in imagePaths)
                    {
                        if (File.Exists(imagePath))
                        {
                            // Only the file name is used. Two items with the same name from
                            // different item folders would otherwise clash, which UniqueEntryName
                            // resolves.
                            string entryName = Path.GetFileName(imagePath);

                            // WebPに変換する場合
                            if (convertToWebp && !imagePath.EndsWith(".webp", StringComparison.OrdinalIgnoreCase))
                            {
                                try
                                {
                                    // 新しい拡張子での名前を作成
                                    entryName = Path.ChangeExtension(entryName, ".webp");

                                    // Converted into memory first, so a failed conversion leaves
                                    // no empty or partial entry and takes no name. The entry
                                    // stream is disposed before the next CreateEntry, since in
                                    // Create mode only one entry may be open for writing at a time.
                                    using (MemoryStream webpStream = new MemoryStream())
                                    {
                                        // May write ImageMagick output, the System.Drawing WebP
                                        // output or PNG data into the memory stream; it throws
                                        // only when the fallback fails too.
                                        ConvertImageToWebp(imagePath, webpStream);
                                        // The name is reserved only after conversion succeeds. A
                                        // converted "x.jpg" that meets an earlier "x.webp" becomes
                                        // "x (2).webp".
                                        entryName = UniqueEntryName(entryNames, entryName);
                                        // CreateEntry uses the archive's default compression;
                                        // WriteTo copies the whole memory buffer regardless of its
                                        // current position.
                                        using (Stream entryStream = archive.CreateEntry(entryName).Open())
                                        {
                                            webpStream.WriteTo(entryStream);
                                        }
                                    }

                                    Console.WriteLine($"WebPに変換してZIPに追加: {Path.GetFileName(imagePath)} -> {entryName}");
                                }
                                catch (Exception convertEx)
                                {
                                    // Reached only when the System.Drawing fallback inside
                                    // ConvertImageToWebp throws as well. The original is then
                                    // stored under its own name and extension, numbered if taken.
                                    Console.WriteLine($"WebP変換エラー({Path.GetFileName(imagePath)}): {convertEx.Message}");
                                    // 変換失敗時は元のファイルをそのまま追加
                                    archive.CreateEntryFromFile(imagePath, UniqueEntryName(entryNames, Path.GetFileName(imagePath)));
                                }
                            }
                            else
                            {
                                // 通常の画像ファイルの追加
                                archive.CreateEntryFromFile(imagePath, UniqueEntryName(entryNames, entryName));
                            }
                        }
                        else
                        {
                            Console.WriteLine($"ファイルが存在しません: {imagePath}");
                        }
                    }
                }

                string resultMessage = $"ZIPファイルを作成しました: {outputZipPath}";
                // Counts the paths handed in, not the entries written, and is reached only when no
                // exception was thrown.
                imgCount = imagePaths.Count;
                Console.WriteLine(resultMessage);
                // Called after the using block disposes the archive, so the file length includes
                // the finished central directory.
                CheckZipFileSize(outputZipPath);

                System.Media.SystemSounds.Asterisk.Play(); // 成功を知らせる音を再生
                MessageBox.Show(resultMessage);
            }
            catch (Exception ex)
            {
                // Catches failures from creating the file onward. imgCount is not updated on this
                // path.
                string errorMessage = $"ZIP作成中にエラーが発生しました: {ex.Message}";
                Console.WriteLine(errorMessage);
                MessageBox.Show(errorMessage);
            }
        }

        /// <summary>
        /// Returns name, or "name (2).ext", "name (3).ext" and so on when an earlier entry has it,
        /// and records the result, so that extracting the flat archive overwrites no image.
        /// </summary>
        static string UniqueEntryName(HashSet<string> entryNames, string name)
        {
            // The first attempt is the name unchanged. Only the numbered forms are rebuilt from
            // the original name on each pass.
            string uniqueName = name;
            // HashSet.Add returns false when the name is already present, so the loop runs until
            // an unused name has been added. The set's case-insensitive comparer makes "A.PNG"
            // collide with "a.png".
            for (int n = 2; !entryNames.Add(uniqueName); n++)
            {
                // Built from the original each time, so "a.png" goes to "a (2).png", then "a
                // (3).png", never "a (2) (3).png".
                uniqueName = $"{Path.GetFileNameWithoutExtension(name)} ({n}){Path.GetExtension(name)}";
            }
            return uniqueName;
        }
         /// <summary>
         /// Warns once after the zip is written if it is larger than 10 MB; it never blocks or
         /// deletes the file.
         /// </summary>
         static void CheckZipFileSize( string zipFilePath)
        {
            try
            {
                if (File.Exists(zipFilePath))
                {
                    FileInfo zipFile = new FileInfo(zipFilePath);
                    long sizeInBytes = zipFile.Length;
                    // Binary megabytes: 15,728,640 bytes / 1,048,576 = 15.00, which triggers the
                    // warning.
                    double sizeInMB = sizeInBytes / (1024.0 * 1024.0);

                    // Strictly greater than, so a file of exactly 10,485,760 bytes gives no
                    // warning.
                    if (sizeInMB > 10.0)
                    {
                        // 10MBを超えた場合の警告音を再生
                        System.Media.SystemSounds.Exclamation.Play();
                        MessageBox.Show(
                            $"警告: ZIPファイルのサイズが10MBを超えています。\n\nファイルサイズ: {sizeInMB:F2} MB",
                            "サイズ警告",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Warning);
                    }
                }
            }
            catch (Exception ex)
            {
                // エラー発生時はコンソールに出力（UIスレッドからの呼び出しなのでMessageBoxを出すことも可能だが、
                // 成功通知の後に呼ばれるため、エラーは無視するかログに残す方針とする）
                Console.WriteLine($"ファイルサイズチェックエラー: {ex.Message}");
            }
        }

        /// <summary>
        /// Encodes one image as WebP into the caller's stream using webpQuality. It tries
        /// ImageMagick first and falls back to System.Drawing, which writes WebP if an encoder is
        /// registered and PNG otherwise; only a failure in the fallback throws to the caller.
        /// </summary>
        static void ConvertImageToWebp(string sourceImagePath, Stream outputStream)
        {
            try
            {
                // The format is read from the file itself, so any format ImageMagick can load is
                // accepted.
                using (var magickImage = new MagickImage(sourceImagePath))
                {
                    magickImage.Format = MagickFormat.WebP;
                    // The cast is safe in range because webpQuality is kept between 1 and 100 by
                    // LoadSettings or left at 85.
                    magickImage.Quality = (uint)webpQuality;
                    magickImage.Write(outputStream);

                    Console.WriteLine($"WebP変換成功: 品質={webpQuality}% (ImageMagick使用)");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine($"ImageMagick変換エラー: {ex.Message}");

                // フォールバック: System.Drawing を使用
                using (Image originalImage = Image.FromFile(sourceImagePath))
                {
                    // Searches the GDI+ encoders registered on the machine; the result depends on
                    // which codecs are installed.
                    var encoder = GetEncoderInfo("image/webp");
                    if (encoder != null)
                    {
                        var encoderParameters = new EncoderParameters(1);
                        encoderParameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, webpQuality);

                        originalImage.Save(outputStream, encoder, encoderParameters);
                        Console.WriteLine($"WebP変換品質: {webpQuality} (System.Drawing使用)");
                    }
                    else
                    {
                        Console.WriteLine("警告: WebPエンコーダーが見つかりません。PNG形式で保存します。");
                        Console.WriteLine("これがファイルサイズ増加の原因です。");
                        // Saves PNG-encoded data into the same stream when no WebP encoder is
                        // found.
                        originalImage.Save(outputStream, ImageFormat.Png);
                    }
                }
            }
        }
        /// <summary>
        /// A linear scan comparing MIME types exactly and case-sensitively; it returns the first
        /// match, or null when there is none.
        /// </summary>
        private static ImageCodecInfo GetEncoderInfo(string mimeType)
        {
            ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
            foreach (ImageCodecInfo encoder in encoders)
            {
                if (encoder.MimeType == mimeType)
                    return encoder;
            }
            return null;
        }

        /// <summary>
        /// Replaces the first underscore segment with the given label and keeps the rest. With
        /// "A_R18_01" and "B", the text becomes "B_R18_01".
        /// </summary>
        private void replace_kanojyo(String selected)
        {
            // Skipped while Form1_Load is selecting radios from the current name.
            if (isInitializing) return;

            // Split never returns an empty array, so the first branch always runs. An empty box
            // gives [""] and ends up holding just the label.
            string[] parts = txtZipName.Text.Split('_');
            if (parts.Length >= 1)
            {
                parts[0] = selected;
                txtZipName.Text = String.Join("_", parts);
            }
            else
            {
                txtZipName.Text = selected;
            }
        }

        /// <summary>
        /// Each character handler forwards a fixed label whenever CheckedChanged fires; no Checked
        /// test is made here.
        /// </summary>
        private void rdo_nene_CheckedChanged(object sender, EventArgs e)
            => replace_kanojyo("寧々");
        private void rdo_rinko_CheckedChanged(object sender, EventArgs e)
            => replace_kanojyo("凛子");
        private void rdo_manaka_CheckedChanged(object sender, EventArgs e)
            => replace_kanojyo("愛花");

        /// <summary>
        /// Replaces or appends the second underscore segment. For example, "A" becomes "A_R15",
        /// "A_R18_01" becomes "A_R15_01", and an empty box becomes "_R15".
        /// </summary>
        private void replace_rate(String selected)
        {
            if (isInitializing) return;

            string[] parts = txtZipName.Text.Split('_');
            // Segments after the second are kept, so any suffix such as a number survives the
            // change.
            if (parts.Length >= 2)
            {
                parts[1] = selected;
                txtZipName.Text = String.Join("_", parts);
            }
            else if (parts.Length == 1)
            {
                // The only case where a segment is added: a single-segment name gains the rating
                // as its second part.
                txtZipName.Text = parts[0] + "_" + selected;
            }
            else
            {
                // Split always returns at least one element, so this assignment is reached only if
                // that no longer holds.
                txtZipName.Text = selected;
            }
        }

        private void rdo_r18g_CheckedChanged(object sender, EventArgs e)
        {
            // Acts only for the button that became checked, so the button being unchecked in the
            // same group change does not rewrite the name.
            if (((RadioButton)sender).Checked) replace_rate("R18G");
        }
        private void rdo_r18_CheckedChanged(object sender, EventArgs e)
        {
            if (((RadioButton)sender).Checked) replace_rate("R18");
        }
        private void rdo_r15_CheckedChanged(object sender, EventArgs e)
        {
            if (((RadioButton)sender).Checked) replace_rate("R15");
        }
    }
}
