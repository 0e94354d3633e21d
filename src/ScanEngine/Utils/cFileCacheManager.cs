/*
 * Caches the paths of a set of Windows shell folders plus a few environment values, then rewrites
 * path strings in place by swapping those cached paths for fixed strings and back. The constructor
 * fills the fixed replacement fields and then calls initEnvironmentVars to look up the real paths,
 * so every rewrite method depends on that lookup having run first. ValidateFilePath and
 * ExpandEnvVar search for cached paths and put fixed strings in their place. ValidateRegPath and
 * ExpandEnvVarReverse mostly go the other way. Each rewrite method tries its rules in a fixed
 * order and ends at the first cwin32APIs.Replace call that returns 1.
 */
namespace ScanEngine.Utils
{
    public class cFileCacheManager
    {
        /// <summary>
        /// The looked-up fields are set to string.Empty before initEnvironmentVars runs, so if that
        /// method throws partway through, the fields it has not reached stay empty rather than
        /// null.
        /// </summary>
        public cFileCacheManager()
        {
            //=== * Variables * ========================================
            //=== Environment Variables ================================
            m_env_CSIDL_APPDATA = string.Empty;
            m_env_CSIDL_STARTUP = string.Empty;
            m_env_CSIDL_PROGRAM_FILES_COMMON = string.Empty;
            m_env_CSIDL_DESKTOPDIRECTORY = string.Empty;
            m_env_CSIDL_FAVORITES = string.Empty;
            m_env_CSIDL_COMMON_FAVORITES = string.Empty;
            m_env_CSIDL_PROGRAM_FILES = string.Empty;
            m_env_CSIDL_STARTMENU = string.Empty;
            m_env_CSIDL_COMMON_STARTMENU = string.Empty;
            m_env_STARTUP = string.Empty;
            m_env_CSIDL_COMMON_STARTUP = string.Empty;
            m_env_CSIDL_COMMON_DESKTOPDIRECTORY = string.Empty;
            m_env_WINDOWS_SYSTEM32 = string.Empty;
            m_env_TEMP = string.Empty;
            m_env_CSIDL_PROFILE = string.Empty;
            m_env_CSIDL_WINDOWS = string.Empty;
            m_env_CSIDL_COOKIES = string.Empty;
            m_env_COMPUTERNAME = string.Empty;
            m_env_TEMP_SHORTPATH = string.Empty;
            m_env_TEMP_LONGPATH = string.Empty;
            // These replacement fields are set only here, before initEnvironmentVars runs, and
            // that method never touches them. Calling initEnvironmentVars again therefore
            // refreshes only the looked-up paths. ExpandEnvVar reads these fields as the text it
            // writes in place of each matching cached path.
            m_env_APP_DATA = XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-441003898 ^ -441003630);
            m_env_COMPUTERNAME_VAR = XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-734811657 << 1 ^ -1469623614);
            m_env_PROGRAM_FILES = XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1945788361 ^ 1945788059);
            m_env_WINDOWS = XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(2012977717 ^ 2012977985);
            m_env_TEMP_VAR = XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-1919803108 ^ -823527540 ^ 1132188810);
            m_env_DESKTOP = XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-1939888746 ^ -1904148097 ^ 48146283);
            m_env_COMMON_DESKTOP = XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-143137302 ^ -143137216);
            m_env_USERPROFILE = XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-982929765 ^ -982930053);
            m_env_COMMON_STARTMENU = XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(571960971 ^ 571959885);
            m_env_STARTMENU = XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(956243617 ^ 956242853);
            //=== * Procedures * ========================================
            initEnvironmentVars();
        }
        /// <summary>
        /// Fills every looked-up field from GetShFolderPath or from the process environment. It is
        /// public, so calling it again refreshes the cache, for example after the user's folders
        /// change. The rewrite methods read these fields directly and nothing here checks that a
        /// lookup succeeded.
        /// </summary>
        public void initEnvironmentVars()
        {
            m_env_CSIDL_APPDATA = ScanEngine.Core.cWin32APIs.GetShFolderPath(ScanEngine.Core.cEnums.CSIDL.CSIDL_APPDATA);
            m_env_CSIDL_STARTUP = ScanEngine.Core.cWin32APIs.GetShFolderPath(ScanEngine.Core.cEnums.CSIDL.CSIDL_STARTUP);
            m_env_CSIDL_PROGRAM_FILES_COMMON = ScanEngine.Core.cWin32APIs.GetShFolderPath(ScanEngine.Core.cEnums.CSIDL.CSIDL_PROGRAM_FILES_COMMON);
            m_env_CSIDL_DESKTOPDIRECTORY = ScanEngine.Core.cWin32APIs.GetShFolderPath(ScanEngine.Core.cEnums.CSIDL.CSIDL_DESKTOPDIRECTORY);
            m_env_CSIDL_FAVORITES = ScanEngine.Core.cWin32APIs.GetShFolderPath(ScanEngine.Core.cEnums.CSIDL.CSIDL_FAVORITES);
            m_env_CSIDL_COMMON_FAVORITES = ScanEngine.Core.cWin32APIs.GetShFolderPath(ScanEngine.Core.cEnums.CSIDL.CSIDL_COMMON_FAVORITES);
            m_env_CSIDL_PROGRAM_FILES = ScanEngine.Core.cWin32APIs.GetShFolderPath(ScanEngine.Core.cEnums.CSIDL.CSIDL_PROGRAM_FILES);
            m_env_CSIDL_STARTMENU = ScanEngine.Core.cWin32APIs.GetShFolderPath(ScanEngine.Core.cEnums.CSIDL.CSIDL_STARTMENU);
            m_env_CSIDL_COMMON_STARTMENU = ScanEngine.Core.cWin32APIs.GetShFolderPath(ScanEngine.Core.cEnums.CSIDL.CSIDL_COMMON_STARTMENU);
            // m_env_STARTUP and m_env_CSIDL_STARTUP come from the same CSIDL_STARTUP lookup.
            // ValidateFilePath tries them as two separate rules, each with its own replacement
            // string.
            m_env_STARTUP = ScanEngine.Core.cWin32APIs.GetShFolderPath(ScanEngine.Core.cEnums.CSIDL.CSIDL_STARTUP);
            m_env_CSIDL_COMMON_STARTUP = ScanEngine.Core.cWin32APIs.GetShFolderPath(ScanEngine.Core.cEnums.CSIDL.CSIDL_COMMON_STARTUP);
            m_env_CSIDL_COMMON_DESKTOPDIRECTORY = ScanEngine.Core.cWin32APIs.GetShFolderPath(ScanEngine.Core.cEnums.CSIDL.CSIDL_COMMON_DESKTOPDIRECTORY);
            // Environment.GetEnvironmentVariable returns null when the variable is not set. In
            // that case the field replaces the string.Empty default with null, and that null is
            // later passed to Replace.
            m_env_COMPUTERNAME = System.Environment.GetEnvironmentVariable(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(571960971 ^ 570593871));
            // The system folder path has a fixed suffix from wsAvs8oy8sv appended. That makes this
            // the one cached path that is built rather than returned directly by a single lookup.
            m_env_WINDOWS_SYSTEM32 = ScanEngine.Core.cWin32APIs.GetShFolderPath(ScanEngine.Core.cEnums.CSIDL.CSIDL_SYSTEM) + XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1040047296 ^ 1040042596);
            m_env_CSIDL_PROFILE = ScanEngine.Core.cWin32APIs.GetShFolderPath(ScanEngine.Core.cEnums.CSIDL.CSIDL_PROFILE);
            m_env_CSIDL_WINDOWS = ScanEngine.Core.cWin32APIs.GetShFolderPath(ScanEngine.Core.cEnums.CSIDL.CSIDL_WINDOWS);
            m_env_CSIDL_COOKIES = ScanEngine.Core.cWin32APIs.GetShFolderPath(ScanEngine.Core.cEnums.CSIDL.CSIDL_COOKIES);
            // The TEMP value comes straight from the environment. It can therefore differ in
            // spelling from the GetTempPath-based short and long forms below, which is why the
            // rewrite methods keep separate rules for each form.
            m_env_TEMP = System.Environment.GetEnvironmentVariable(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1979456351 ^ 1978208525));
            // The buffer is created with a capacity of 255 characters, and that capacity is passed
            // as the buffer size. GetShortPathName then writes the short form of
            // Path.GetTempPath() into sb. The call's return value is not read; whatever sb holds
            // afterwards becomes m_env_TEMP_SHORTPATH.
            System.Text.StringBuilder sb = new System.Text.StringBuilder(255);
            ScanEngine.Core.cWin32APIs.GetShortPathName(System.IO.Path.GetTempPath(), sb, sb.Capacity);
            m_env_TEMP_SHORTPATH = sb.ToString();
            sb = null;
            // Path.GetFullPath is applied to the short path to get a second, possibly different
            // spelling of the temp folder. ValidateFilePath and ExpandEnvVar try this spelling
            // right after the short one.
            m_env_TEMP_LONGPATH = System.IO.Path.GetFullPath(m_env_TEMP_SHORTPATH);
        }
        /// <summary>
        /// Rewrites sFilePath in place, mostly by finding a cached folder path and putting a fixed
        /// string where it was. Because every Replace call uses StringComparison.Ordinal, matching
        /// is case-sensitive. A path that differs from the cached folder only in letter case is
        /// left unchanged by that rule.
        /// </summary>
        public void ValidateFilePath(ref string sFilePath)
        {
            //Replace Folders First!, then alternate variations, then Enironment Variablees
            if(ScanEngine.Core.cWin32APIs.Replace(sFilePath, m_env_CSIDL_APPDATA, XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(915114843 ^ 916355005), ref sFilePath, System.StringComparison.Ordinal) == 1)
            {
                return;
            }
            // Both temp spellings are tried early, so a temp path that also lies under the profile
            // folder is caught here first.
            if(ScanEngine.Core.cWin32APIs.Replace(sFilePath, m_env_TEMP_SHORTPATH, XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-1340058096 ^ -1338660116), ref sFilePath, System.StringComparison.Ordinal) == 1)
            {
                return;
            }
            if(ScanEngine.Core.cWin32APIs.Replace(sFilePath, m_env_TEMP_LONGPATH, XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1555314194 ^ 1554107118), ref sFilePath, System.StringComparison.Ordinal) == 1)
            {
                return;
            }
            if(ScanEngine.Core.cWin32APIs.Replace(sFilePath, m_env_CSIDL_DESKTOPDIRECTORY, XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(1613019778 + -2031841031) ^ -417548681), ref sFilePath, System.StringComparison.Ordinal) == 1)
            {
                return;
            }
            if(ScanEngine.Core.cWin32APIs.Replace(sFilePath, m_env_CSIDL_COMMON_DESKTOPDIRECTORY, XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-1340058096 ^ -1338660068), ref sFilePath, System.StringComparison.Ordinal) == 1)
            {
                return;
            }
            // This rule runs the other way from its neighbours. It searches for a fixed string and
            // puts m_env_WINDOWS_SYSTEM32 in its place, so a path can come out holding a real
            // folder path rather than a fixed string.
            if(ScanEngine.Core.cWin32APIs.Replace(sFilePath, XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1555314194 ^ 1554107174), m_env_WINDOWS_SYSTEM32, ref sFilePath, System.StringComparison.Ordinal) == 1)
            {
                return;
            }
            // The Windows folder path with a fixed suffix appended is tried before the bare
            // Windows folder. A path under that subfolder is therefore rewritten with its own
            // replacement, not the more general Windows one.
            if(ScanEngine.Core.cWin32APIs.Replace(sFilePath, m_env_CSIDL_WINDOWS + XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-1507026992 ^ -1878390027 ^ 909336687), XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-1802051995 ^ -1803345071), ref sFilePath, System.StringComparison.Ordinal) == 1)
            {
                return;
            }
            if(ScanEngine.Core.cWin32APIs.Replace(sFilePath, m_env_CSIDL_WINDOWS, XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1040047296 ^ 1038623134), ref sFilePath, System.StringComparison.Ordinal) == 1)
            {
                return;
            }
            if(ScanEngine.Core.cWin32APIs.Replace(sFilePath, m_env_CSIDL_WINDOWS, XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(1228123787 + -1736513045) ^ -509123324), ref sFilePath, System.StringComparison.Ordinal) == 1)
            {
                return;
            }
            // The common program files folder is tried before the program files rule. If it lies
            // inside program files, it keeps its own replacement.
            if(ScanEngine.Core.cWin32APIs.Replace(sFilePath, m_env_CSIDL_PROGRAM_FILES_COMMON, XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(726665166 ^ 726006336), ref sFilePath, System.StringComparison.Ordinal) == 1)
            {
                return;
            }
            if(ScanEngine.Core.cWin32APIs.Replace(sFilePath, m_env_CSIDL_COMMON_STARTUP, XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1262551795 ^ 1263861575), ref sFilePath, System.StringComparison.Ordinal) == 1)
            {
                return;
            }
            if(ScanEngine.Core.cWin32APIs.Replace(sFilePath, m_env_CSIDL_COMMON_STARTMENU, XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(~-2006438435 ^ 2005020666), ref sFilePath, System.StringComparison.Ordinal) == 1)
            {
                return;
            }
            if(ScanEngine.Core.cWin32APIs.Replace(sFilePath, m_env_CSIDL_PROGRAM_FILES, XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-143137302 ^ -144565270), ref sFilePath, System.StringComparison.Ordinal) == 1)
            {
                return;
            }
            if(ScanEngine.Core.cWin32APIs.Replace(sFilePath, m_env_STARTUP, XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(-1827440976 + 162198585) ^ -1666476853), ref sFilePath, System.StringComparison.Ordinal) == 1)
            {
                return;
            }
            if(ScanEngine.Core.cWin32APIs.Replace(sFilePath, m_env_CSIDL_STARTUP, XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-2076650038 ^ 2065001148 ^ -13089910), ref sFilePath, System.StringComparison.Ordinal) == 1)
            {
                return;
            }
            if(ScanEngine.Core.cWin32APIs.Replace(sFilePath, m_env_CSIDL_APPDATA, XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-732865376 ^ -733700004), ref sFilePath, System.StringComparison.Ordinal) == 1)
            {
                return;
            }
            if(ScanEngine.Core.cWin32APIs.Replace(sFilePath, m_env_CSIDL_STARTMENU, XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-2076650038 ^ 2065001148 ^ -13090482), ref sFilePath, System.StringComparison.Ordinal) == 1)
            {
                return;
            }
            if(ScanEngine.Core.cWin32APIs.Replace(sFilePath, m_env_CSIDL_COOKIES, XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-1340058096 ^ -1338660798), ref sFilePath, System.StringComparison.Ordinal) == 1)
            {
                return;
            }
            if(ScanEngine.Core.cWin32APIs.Replace(sFilePath, m_env_CSIDL_FAVORITES, XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(-(-1648023990)) ^ 1647257552), ref sFilePath, System.StringComparison.Ordinal) == 1)
            {
                return;
            }
            if(ScanEngine.Core.cWin32APIs.Replace(sFilePath, m_env_CSIDL_COMMON_FAVORITES, XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(1613019778 + -2031841031) ^ -417549027), ref sFilePath, System.StringComparison.Ordinal) == 1)
            {
                return;
            }
            // The profile folder is tried near the end. Most of the more specific folders above
            // can sit inside it, and by this point they have already had their chance to match.
            if(ScanEngine.Core.cWin32APIs.Replace(sFilePath, m_env_CSIDL_PROFILE, XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1998743332 ^ 2000132518), ref sFilePath, System.StringComparison.Ordinal) == 1)
            {
                return;
            }
            // TEMP from the environment is the last rule. Only when it returns 1 is a second,
            // fixed-string replacement applied to the already rewritten path, before the method
            // returns. If no rule returns 1, the method finishes without any early return.
            if(ScanEngine.Core.cWin32APIs.Replace(sFilePath, m_env_TEMP, XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1998743332 ^ 2000132540), ref sFilePath, System.StringComparison.Ordinal) == 1)
            {
                ScanEngine.Core.cWin32APIs.Replace(sFilePath, XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-647640398 ^ -646958076), XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-1823571260 ^ -1822720558), ref sFilePath, System.StringComparison.Ordinal);
                return;
            }
        }
        /// <summary>
        /// Mirrors ValidateFilePath in the opposite direction. Each rule searches for a fixed
        /// string from wsAvs8oy8sv and puts a cached value in its place. The first Replace call
        /// that returns 1 ends the method, and matching is ordinal and case-sensitive.
        /// </summary>
        public void ValidateRegPath(ref string sFilePath)
        {
            // The computer name is tried first. It comes from the environment and may be null if
            // the variable was not set when initEnvironmentVars ran.
            if(ScanEngine.Core.cWin32APIs.Replace(sFilePath, XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-1919803108 ^ -823527540 ^ 1131293302), m_env_COMPUTERNAME, ref sFilePath, System.StringComparison.Ordinal) == 1)
            {
                return;
            }
            if(ScanEngine.Core.cWin32APIs.Replace(sFilePath, XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-2124743473 ^ -2125528077), m_env_CSIDL_COMMON_DESKTOPDIRECTORY, ref sFilePath, System.StringComparison.Ordinal) == 1)
            {
                return;
            }
            if(ScanEngine.Core.cWin32APIs.Replace(sFilePath, XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-734811657 << 1 ^ -1468879086), m_env_TEMP_SHORTPATH, ref sFilePath, System.StringComparison.Ordinal) == 1)
            {
                return;
            }
            if(ScanEngine.Core.cWin32APIs.Replace(sFilePath, XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-2030259919 ^ -2031530413), m_env_WINDOWS_SYSTEM32, ref sFilePath, System.StringComparison.Ordinal) == 1)
            {
                return;
            }
            // The replacement here is the Windows folder plus a fixed suffix, and it is tried
            // before the rules that map to the bare Windows folder. So a more specific fixed
            // string is expanded to the more specific path.
            if(ScanEngine.Core.cWin32APIs.Replace(sFilePath, XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(18510073 << 6 ^ 1183433016), m_env_CSIDL_WINDOWS + XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-1939888746 ^ -1904148097 ^ 46881637), ref sFilePath, System.StringComparison.Ordinal) == 1)
            {
                return;
            }
            if(ScanEngine.Core.cWin32APIs.Replace(sFilePath, XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(~-655825134 ^ 654501299), m_env_CSIDL_WINDOWS, ref sFilePath, System.StringComparison.Ordinal) == 1)
            {
                return;
            }
            if(ScanEngine.Core.cWin32APIs.Replace(sFilePath, XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-1272975719 ^ -1274407957), m_env_CSIDL_WINDOWS, ref sFilePath, System.StringComparison.Ordinal) == 1)
            {
                return;
            }
            if(ScanEngine.Core.cWin32APIs.Replace(sFilePath, XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1587279458 ^ -1592509176 ^ -7351266), m_env_CSIDL_PROGRAM_FILES, ref sFilePath, System.StringComparison.Ordinal) == 1)
            {
                return;
            }
            if(ScanEngine.Core.cWin32APIs.Replace(sFilePath, XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(-(1737884684)) ^ -1736702870), m_env_CSIDL_PROGRAM_FILES, ref sFilePath, System.StringComparison.Ordinal) == 1)
            {
                return;
            }
            if(ScanEngine.Core.cWin32APIs.Replace(sFilePath, XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(994106873 >> 1 ^ 498438984), m_env_CSIDL_COMMON_STARTUP, ref sFilePath, System.StringComparison.Ordinal) == 1)
            {
                return;
            }
            if(ScanEngine.Core.cWin32APIs.Replace(sFilePath, XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(346932815 ^ 347617399), m_env_CSIDL_STARTMENU, ref sFilePath, System.StringComparison.Ordinal) == 1)
            {
                return;
            }
            if(ScanEngine.Core.cWin32APIs.Replace(sFilePath, XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-324863383 ^ -323549263), m_env_CSIDL_COMMON_STARTMENU, ref sFilePath, System.StringComparison.Ordinal) == 1)
            {
                return;
            }
            if(ScanEngine.Core.cWin32APIs.Replace(sFilePath, XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(214400624 ^ 215121954), m_env_CSIDL_COOKIES, ref sFilePath, System.StringComparison.Ordinal) == 1)
            {
                return;
            }
            if(ScanEngine.Core.cWin32APIs.Replace(sFilePath, XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(2104156342 - 1691511769) ^ 411929365), m_env_CSIDL_WINDOWS, ref sFilePath, System.StringComparison.Ordinal) == 1)
            {
                return;
            }
            if(ScanEngine.Core.cWin32APIs.Replace(sFilePath, XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(-1329340304 + 874667531) ^ -453787227), m_env_CSIDL_FAVORITES, ref sFilePath, System.StringComparison.Ordinal) == 1)
            {
                return;
            }
            // Two different fixed strings both expand to the profile folder. Whichever appears
            // first in this rule order wins.
            if(ScanEngine.Core.cWin32APIs.Replace(sFilePath, XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-441003898 ^ -442290684), m_env_CSIDL_PROFILE, ref sFilePath, System.StringComparison.Ordinal) == 1)
            {
                return;
            }
            if(ScanEngine.Core.cWin32APIs.Replace(sFilePath, XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(~1784724682 ^ -1786069811), m_env_CSIDL_PROFILE, ref sFilePath, System.StringComparison.Ordinal) == 1)
            {
                return;
            }
            // When TEMP is substituted, a second Replace changes another fixed string into the
            // TEMP value with a suffix appended. If m_env_TEMP is null, C# string concatenation
            // yields just the suffix.
            if(ScanEngine.Core.cWin32APIs.Replace(sFilePath, XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1879566589 ^ 1880233573), m_env_TEMP, ref sFilePath, System.StringComparison.Ordinal) == 1)
            {
                ScanEngine.Core.cWin32APIs.Replace(sFilePath, XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(~500409950 ^ -499538249), m_env_TEMP + XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-243963189 << 2 ^ -977032390), ref sFilePath, System.StringComparison.Ordinal);
                return;
            }
        }
        /// <summary>
        /// Works on its own copy of the path: the caller's string is passed by value, so only the
        /// returned string carries the result. ExpandEnvVar first swaps one cached folder for its
        /// replacement field. String.Replace then swaps every ordinal occurrence of one fixed
        /// string for another across the whole result.
        /// </summary>
        public string CheckForEnvVars(string sFilePath)
        {
            ExpandEnvVar(ref sFilePath);
            return sFilePath.Replace(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(~500409950 ^ -500412611), XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(~1239242612 ^ -1239237073));
        }
        /// <summary>
        /// Replaces the first matching cached folder path with the replacement field set in the
        /// constructor. Rules are tried in order and the first Replace call returning 1 ends the
        /// method, so at most one folder is rewritten, plus the follow-up step in the TEMP case.
        /// </summary>
        internal void ExpandEnvVar(ref string sFilePath)
        {
            if(ScanEngine.Core.cWin32APIs.Replace(sFilePath, m_env_CSIDL_APPDATA, m_env_APP_DATA, ref sFilePath, System.StringComparison.Ordinal) == 1)
            {
                return;
            }
            // As in ValidateFilePath, the short and then long temp spellings are tried before the
            // desktop, Windows and profile folders. Both map to the same m_env_TEMP_VAR
            // replacement.
            if(ScanEngine.Core.cWin32APIs.Replace(sFilePath, m_env_TEMP_SHORTPATH, m_env_TEMP_VAR, ref sFilePath, System.StringComparison.Ordinal) == 1)
            {
                return;
            }
            if(ScanEngine.Core.cWin32APIs.Replace(sFilePath, m_env_TEMP_LONGPATH, m_env_TEMP_VAR, ref sFilePath, System.StringComparison.Ordinal) == 1)
            {
                return;
            }
            // Here the common desktop is tried before the user desktop, the opposite of
            // ValidateFilePath's order. Either way only one of the two can apply per call.
            if(ScanEngine.Core.cWin32APIs.Replace(sFilePath, m_env_CSIDL_COMMON_DESKTOPDIRECTORY, m_env_COMMON_DESKTOP, ref sFilePath, System.StringComparison.Ordinal) == 1)
            {
                return;
            }
            if(ScanEngine.Core.cWin32APIs.Replace(sFilePath, m_env_CSIDL_DESKTOPDIRECTORY, m_env_DESKTOP, ref sFilePath, System.StringComparison.Ordinal) == 1)
            {
                return;
            }
            if(ScanEngine.Core.cWin32APIs.Replace(sFilePath, m_env_CSIDL_WINDOWS, m_env_WINDOWS, ref sFilePath, System.StringComparison.Ordinal) == 1)
            {
                return;
            }
            if(ScanEngine.Core.cWin32APIs.Replace(sFilePath, m_env_CSIDL_COMMON_STARTMENU, m_env_COMMON_STARTMENU, ref sFilePath, System.StringComparison.Ordinal) == 1)
            {
                return;
            }
            if(ScanEngine.Core.cWin32APIs.Replace(sFilePath, m_env_CSIDL_PROGRAM_FILES, m_env_PROGRAM_FILES, ref sFilePath, System.StringComparison.Ordinal) == 1)
            {
                return;
            }
            if(ScanEngine.Core.cWin32APIs.Replace(sFilePath, m_env_CSIDL_STARTMENU, m_env_STARTMENU, ref sFilePath, System.StringComparison.Ordinal) == 1)
            {
                return;
            }
            // The computer name is matched as plain text anywhere in the path. If
            // m_env_COMPUTERNAME is null or empty, what this rule does is decided entirely by
            // Replace.
            if(ScanEngine.Core.cWin32APIs.Replace(sFilePath, m_env_COMPUTERNAME, m_env_COMPUTERNAME_VAR, ref sFilePath, System.StringComparison.Ordinal) == 1)
            {
                return;
            }
            // The profile rule comes after all the folders that usually lie beneath it, so it only
            // applies when none of those more specific rules matched.
            if(ScanEngine.Core.cWin32APIs.Replace(sFilePath, m_env_CSIDL_PROFILE, m_env_USERPROFILE, ref sFilePath, System.StringComparison.Ordinal) == 1)
            {
                return;
            }
            // The last rule maps the TEMP value to a fixed string. Only if it returns 1 is a
            // second fixed-string swap applied to the result.
            if(ScanEngine.Core.cWin32APIs.Replace(sFilePath, m_env_TEMP, XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(133423639 + -1083585825) ^ -951561618), ref sFilePath, System.StringComparison.Ordinal) == 1)
            {
                ScanEngine.Core.cWin32APIs.Replace(sFilePath, XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(391899048 ^ 390994206), XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(-735684396 + 1562858010) ^ 827872760), ref sFilePath, System.StringComparison.Ordinal);
                return;
            }
        }
        /// <summary>
        /// Has a single rule. It removes a fixed string by replacing it with "", and only if that
        /// returns 1 does it apply one further fixed-string replacement to the already shortened
        /// path.
        /// </summary>
        public void ExpandEnvVarReverse(ref string sFilePath)
        {
            if(ScanEngine.Core.cWin32APIs.Replace(sFilePath, XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1660683570 ^ 1660688966), "", ref sFilePath, System.StringComparison.Ordinal) == 1)
            {
                ScanEngine.Core.cWin32APIs.Replace(sFilePath, XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(43761416 ^ 42877374), XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-1460159504 ^ 1374600157 ^ -116588741), ref sFilePath, System.StringComparison.Ordinal);
                return;
            }
        }
        /// <summary>
        /// Looked-up paths and values filled by initEnvironmentVars. They are internal, so other
        /// code in the assembly can read or overwrite them directly. A value changed that way
        /// changes the matching of every later rewrite call.
        /// </summary>
        internal string m_env_CSIDL_APPDATA;
        internal string m_env_CSIDL_STARTUP;
        internal string m_env_CSIDL_PROGRAM_FILES_COMMON;
        internal string m_env_CSIDL_DESKTOPDIRECTORY;
        internal string m_env_CSIDL_FAVORITES;
        internal string m_env_CSIDL_COMMON_FAVORITES;
        internal string m_env_CSIDL_PROGRAM_FILES;
        internal string m_env_CSIDL_STARTMENU;
        internal string m_env_CSIDL_COMMON_STARTMENU;
        internal string m_env_STARTUP;
        internal string m_env_CSIDL_COMMON_STARTUP;
        internal string m_env_CSIDL_COMMON_DESKTOPDIRECTORY;
        internal string m_env_CSIDL_PROFILE;
        internal string m_env_CSIDL_WINDOWS;
        internal string m_env_CSIDL_COOKIES;
        internal string m_env_COMPUTERNAME;
        internal string m_env_TEMP_SHORTPATH;
        internal string m_env_TEMP_LONGPATH;
        internal string m_env_WINDOWS_SYSTEM32;
        internal string m_env_TEMP;
        /// <summary>
        /// Fixed replacement strings set once in the constructor. ExpandEnvVar pairs each one with
        /// a looked-up field above and writes it in place of that field's path.
        /// </summary>
        internal string m_env_APP_DATA;
        internal string m_env_COMPUTERNAME_VAR;
        internal string m_env_PROGRAM_FILES;
        internal string m_env_WINDOWS;
        internal string m_env_TEMP_VAR;
        internal string m_env_DESKTOP;
        internal string m_env_COMMON_DESKTOP;
        internal string m_env_USERPROFILE;
        internal string m_env_COMMON_STARTMENU;
        internal string m_env_STARTMENU;
    }
}
