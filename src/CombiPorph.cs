/*
 * Builds every pairing of two reagent lists (diones with amine-ketones), enumerates every ordered
 * sequence of four pairings, and writes binary result, index and link files plus CSV pyrrole and
 * summary tables. All reagent, pairing and product data live in static parallel ArrayLists shared
 * by every instance, so ClearArraylists must run between independent jobs. A caller fills the
 * reagent lists, sets appPath and calls GenerateCombination, which also turns pairing masses into
 * numbers, before RunSimulation. RunSimulation reads the pairing lists, counts how often each
 * unordered set of four pairing IDs occurs, and then summarizes those counts. A pairing and its
 * reversed orientation share one absolute ID, so both orientations count as the same pairing in a
 * sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Windows.Forms;
using System.IO;

namespace CombiPorphyrin
{
    public class CombiPorph
    {
        #region ArrayLists for storage
        /// <summary>
        /// Parallel lists aligned by position: entry i of m_Diones, m_MWofDiones, m_FRofDiones and
        /// m_CATofDiones describe one reagent, and the four amine-ketone lists below follow the
        /// same rule. FR entries must print as numbers, since they are read back with Double.Parse.
        /// </summary>
        public static ArrayList m_Diones = new ArrayList();
        public static ArrayList m_MWofDiones = new ArrayList();
        public static ArrayList m_FRofDiones = new ArrayList();
        public static ArrayList m_CATofDiones = new ArrayList();

        public static ArrayList m_AmineKetons = new ArrayList();
        public static ArrayList m_MWofAmineKetons = new ArrayList();
        public static ArrayList m_FRofAmineKetons = new ArrayList();
        public static ArrayList m_CATofAmineKetons = new ArrayList();

        /// <summary>
        /// One entry per distinct sorted ID key found by RunSimulation. The five porphyrin lists
        /// stay aligned by position, and COUNT holds how many ordered sequences mapped to that key.
        /// </summary>
        public static ArrayList m_IDofPorphyrins = new ArrayList();
        public static ArrayList m_COUNTofPorphyrins = new ArrayList();
        public static ArrayList m_ISOMERSofPorphyrins = new ArrayList();
        public static ArrayList m_MASSofPorphyrins = new ArrayList();
        public static ArrayList m_FRACTIONSofPorphyrins = new ArrayList();
        /// <summary>
        /// Per-pairing lists aligned by position: m_aGroups holds the dione+amine name,
        /// m_aGroupFlips the reversed name, and the Cat, MW, FR and ID lists hold the matching
        /// values for each orientation. Entries may be ints, doubles or strings, so readers convert
        /// through ToString.
        /// </summary>
        public static ArrayList m_aGroups = new ArrayList();
        public static ArrayList m_aGroupFlips = new ArrayList();
        public static ArrayList m_aCatFlips = new ArrayList();
        public static ArrayList m_aCats = new ArrayList();
        public static ArrayList m_aMWFlips = new ArrayList();
        public static ArrayList m_aMWs = new ArrayList();
        public static ArrayList m_aFRsFlip = new ArrayList();
        public static ArrayList m_aFRs = new ArrayList();
        /// <summary>
        /// m_aSymbols and m_aFomulas are aligned: GenerateCombination pairs each dione name with
        /// its bracketed mass text, and GetFuncFormula uses the two lists as a lookup table.
        /// </summary>
        public static ArrayList m_aFomulas = new ArrayList();
        public static ArrayList m_aSymbols = new ArrayList();
        public static ArrayList m_aIDofGroupFlips = new ArrayList();
        public static ArrayList m_aIDofGroups = new ArrayList();
        #endregion
        /// <summary>
        /// Set by RunSimulation when the progress dialog reports an abort. The field is static, so
        /// it reflects the most recent run of any instance.
        /// </summary>
        public static bool bAborted = false;

        public string appPath;
        /// <summary>
        /// Empties every static list. The generators only append, so without this call a second run
        /// would mix its pairings and IDs with those of the previous run.
        /// </summary>
        public static void ClearArraylists()
        {
            m_Diones.Clear();
            m_MWofDiones.Clear();
            m_FRofDiones.Clear();
            m_CATofDiones.Clear();

            m_AmineKetons.Clear();
            m_MWofAmineKetons.Clear();
            m_FRofAmineKetons.Clear();
            m_CATofAmineKetons.Clear();

            m_IDofPorphyrins.Clear();
            m_COUNTofPorphyrins.Clear();
            m_ISOMERSofPorphyrins.Clear();
            m_FRACTIONSofPorphyrins.Clear();
            m_MASSofPorphyrins.Clear();
            m_aCats.Clear();
            m_aCatFlips.Clear();
            m_aGroups.Clear();
            m_aGroupFlips.Clear();
            m_aMWFlips.Clear();
            m_aMWs.Clear();
            m_aFRsFlip.Clear();
            m_aFRs.Clear();
            m_aIDofGroups.Clear();
            m_aIDofGroupFlips.Clear();
            m_aFomulas.Clear();
            m_aSymbols.Clear();
        }

        /// <summary>
        /// Output paths, set only by the filename constructor. With the parameterless constructor
        /// they stay null and the file-writing methods cannot open their files.
        /// </summary>
        string allResultFile, summaryFile, pyrroleFile, indexFile;

        /// <summary>
        /// Functional unit, default = 2
        /// </summary>
        public int iSubUnit = 2;
        public bool pcaResultFile = false;
        public bool bHotellingT2Done = false;

        private ArrayList arr = new ArrayList();
        public MyMatrix dataMat;

        public CombiPorph()
        {
            pcaResultFile = true;
        }
        /// <summary>
        /// Derives four sibling output paths from one base name, e.g. "run1" gives run1.All.dat,
        /// run1.Summary.csv, run1.Pyrroles.csv and run1.IDs.dat. RunSimulation later derives
        /// run1.Links.dat from the All path.
        /// </summary>
        public CombiPorph(string filename)
        {
            allResultFile = filename + ".All.dat";
            summaryFile = filename + ".Summary.csv";
            pyrroleFile = filename + ".Pyrroles.csv";
            indexFile = filename + ".IDs.dat";
            pcaResultFile = true;
        }
        /// <summary>
        /// Generate M1 and M4 for condensation of pyrroles and aldehydes
        /// </summary>
        public void GeneratePyrroles(bool bWholeList, bool bPending)
        {
            // When bPending is set, rows are appended to an existing file without a header.
            // Otherwise the file is created or overwritten and the header row is written first.
            FileInfo f = new FileInfo(pyrroleFile);
            StreamWriter writer;
            if (bPending)
                writer = f.AppendText();
            else
            {
                writer = f.CreateText();
                writer.Write("Reagent,Symbol,Fr,Substituent Formula,CAT");
                writer.Write(writer.NewLine);
            }
            // IDs for new pairings count up from 1001. idadd is local, so numbering restarts at
            // 1001 on every call even though earlier pairings remain in the static lists.
            int id = 0;
            int idadd = 1000;
            // Every dione is paired with every amine-ketone, e.g. 2 diones and 3 amines append 6
            // entries to each pairing list.
            int nDiones = m_Diones.Count;
            int nAmines = m_AmineKetons.Count;
            int iDione = 0;
            for (; iDione < nDiones; iDione++)
            {
                int iAmine = 0;
                for (; iAmine < nAmines; iAmine++)
                {
                    string strFRDione = m_FRofDiones[iDione].ToString();
                    string strFRAmine = m_FRofAmineKetons[iAmine].ToString();
                    double iFRDione = Double.Parse(strFRDione);
                    double iFRAmine = Double.Parse(strFRAmine);
                    // The pairing's fraction is the product of the two reagent fractions, e.g. 2
                    // and 3 give 6.
                    double iFRCom = iFRDione * iFRAmine;

                    string strDione = m_Diones[iDione].ToString();
                    string strAmine = m_AmineKetons[iAmine].ToString();
                    string strCATDione = m_CATofDiones[iDione].ToString();
                    string strCATAmine = m_CATofAmineKetons[iAmine].ToString();
                    strCATDione = strCATDione.ToUpper();
                    strCATAmine = strCATAmine.ToUpper();

                    //      >>>>>>>>>  M       >>>>>>>>>   F1      >>>>>>>>>      M1-M4
                    int index = m_aGroups.IndexOf(strDione + strAmine);
                    int indexG = m_aGroupFlips.IndexOf(strDione + strAmine);
                    // A pairing already present, under either its forward or its reversed name,
                    // reuses that ID. E.g. if dione A with amine B gave AB=1001 and flip BA=-1001,
                    // a later dione B with amine A finds BA among the flips and gets -1001, so
                    // both share the absolute value 1001.
                    if (index < 0 && indexG < 0)
                    {
                        idadd++;
                        id = idadd;
                    }
                    else
                    {
                        if (index >= 0)
                            id = Int32.Parse(m_aIDofGroups[index].ToString());
                        else
                            id = Int32.Parse(m_aIDofGroupFlips[indexG].ToString());
                    }
                    m_aIDofGroups.Add(id);
                    m_aGroups.Add(strDione + strAmine);
                    m_aCats.Add(strCATDione + strCATAmine);
                    string mStr = "[" + m_MWofDiones[iDione].ToString() + "][" +
                        m_MWofAmineKetons[iAmine].ToString() + "]";

                    string strMFlipStr = "[" + m_MWofAmineKetons[iAmine].ToString() + "][" +
                        m_MWofDiones[iDione].ToString() + "]";

                    // The mass is kept here as bracketed text; GenerateCombination later converts
                    // it to a number, while GeneratePyrroles writes it to the CSV as is.
                    m_aMWs.Add(mStr);
                    m_aFRs.Add(iFRCom);

                    m_aGroupFlips.Add(strAmine + strDione);
                    // The reversed orientation gets the negated ID unless the two names are equal.
                    // RunSimulation applies Math.Abs, so the sign only marks orientation.
                    if (strAmine != strDione)
                        m_aIDofGroupFlips.Add(-id);
                    else
                        m_aIDofGroupFlips.Add(id);

                    m_aCatFlips.Add(strCATAmine + strCATDione);
                    m_aMWFlips.Add(strMFlipStr);
                    m_aFRsFlip.Add(iFRCom);
                }
            }
            // Appends each reversed pairing as a forward entry and vice versa, doubling m_aGroups,
            // m_aGroupFlips, m_aIDofGroups, m_aMWs, m_aFRs, m_aCats and m_aCatFlips.
            // m_aIDofGroupFlips, m_aMWFlips and m_aFRsFlip keep their original length.
            if (bWholeList)     // not from file, add pending of reverse lists
            {
                // n is captured before the loop, so entries appended inside it are not revisited.
                // Reading m_aGroups[iDione] after an append still returns an original entry,
                // because iDione stays below the original count.
                int n = m_aGroupFlips.Count;
                int t = m_aGroups.Count;
                iDione = 0;
                for (; iDione < n; iDione++)
                {
                    m_aGroups.Add(m_aGroupFlips[iDione].ToString());
                    m_aGroupFlips.Add(m_aGroups[iDione].ToString());

                    // Values added here are strings, while earlier entries are ints or doubles.
                    // Every reader goes through ToString, so the mixed types are tolerated.
                    m_aIDofGroups.Add(m_aIDofGroupFlips[iDione].ToString());

                    m_aMWs.Add(m_aMWFlips[iDione].ToString());
                    m_aFRs.Add(m_aFRsFlip[iDione].ToString());

                    m_aCats.Add(m_aCatFlips[iDione].ToString());
                    m_aCatFlips.Add(m_aCats[iDione].ToString());
                }
            }
            // Writes one CSV row per pairing, named pyrrole0, pyrrole1 and so on in list order,
            // followed by the name, fraction, bracketed mass text and uppercase CAT codes.
            int nCount = m_aGroups.Count;
            int i3 = 0;
            for (; i3 < nCount; i3++)
            {
                string gpStr = "pyrrole" + i3.ToString() + "," + m_aGroups[i3].ToString() + ","
                    + m_aFRs[i3].ToString() + "," + m_aMWs[i3].ToString() + "," +
                    m_aCats[i3].ToString();
                writer.Write(gpStr);
                writer.Write(writer.NewLine);
            }
            writer.Close();
        }
        /// <summary>
        /// Generate M1 and Ketone and M2 as sequences
        /// </summary>
        public void GenerateCombination()
        {
            // Uses the same pairing and ID scheme as GeneratePyrroles, but adds no reversed copies
            // and writes no CSV. It also builds the symbol table and turns each pairing's mass
            // text into a number.
            int id = 0;
            int idadd = 1000;
            int nDiones = m_Diones.Count;
            int nAmines = m_AmineKetons.Count;
            m_aSymbols.AddRange(m_Diones);
            int iDione = 0;
            for (; iDione < nDiones; iDione++)
            {
                // Each dione name becomes a symbol whose formula text is its mass entry in
                // brackets, e.g. dione A with mass text CH3 maps to [CH3] for GetFuncFormula.
                string mDione = "[" + m_MWofDiones[iDione].ToString() + "]";
                m_aFomulas.Add(mDione);
                int iAmine = 0;
                for (; iAmine < nAmines; iAmine++)
                {
                    string strFRDione = m_FRofDiones[iDione].ToString();
                    string strFRAmine = m_FRofAmineKetons[iAmine].ToString();
                    double iFRDione = Double.Parse(strFRDione);
                    double iFRAmine = Double.Parse(strFRAmine);
                    double iFRCom = iFRDione * iFRAmine;

                    string strDione = m_Diones[iDione].ToString();
                    string strAmine = m_AmineKetons[iAmine].ToString();
                    string strCATDione = m_CATofDiones[iDione].ToString();
                    string strCATAmine = m_CATofAmineKetons[iAmine].ToString();
                    strCATDione = strCATDione.ToUpper();
                    strCATAmine = strCATAmine.ToUpper();

                    //      >>>>>>>>>  M       >>>>>>>>>   F1      >>>>>>>>>      M1-M2
                    int index = m_aGroups.IndexOf(strDione + strAmine);
                    int indexG = m_aGroupFlips.IndexOf(strDione + strAmine);
                    if (index < 0 && indexG < 0)
                    {
                        idadd++;
                        id = idadd;
                    }
                    else
                    {
                        if (index >= 0)
                            id = Int32.Parse(m_aIDofGroups[index].ToString());
                        else
                            id = Int32.Parse(m_aIDofGroupFlips[indexG].ToString());
                    }
                    m_aIDofGroups.Add(id);
                    m_aGroups.Add(strDione + strAmine);
                    m_aCats.Add(strCATDione + strCATAmine);
                    string mStr = "[" + m_MWofDiones[iDione].ToString() + "][" +
                        m_MWofAmineKetons[iAmine].ToString() + "]";

                    string strMFlipStr = "[" + m_MWofAmineKetons[iAmine].ToString() + "][" +
                        m_MWofDiones[iDione].ToString() + "]";

                    m_aMWs.Add(mStr);
                    m_aFRs.Add(iFRCom);

                    m_aGroupFlips.Add(strAmine + strDione);
                    if (strAmine != strDione)
                        m_aIDofGroupFlips.Add(-id);
                    else
                        m_aIDofGroupFlips.Add(id);

                    m_aCatFlips.Add(strCATAmine + strCATDione);
                    m_aMWFlips.Add(strMFlipStr);
                    m_aFRsFlip.Add(iFRCom);
                }
            }
            // nCount covers every pairing in m_aGroups, including any left from earlier calls. The
            // old mass texts are copied aside so that m_aMWs can be refilled in place with
            // numbers.
            int nCount = m_aGroups.Count;
            // Neither constructor sets appPath, so the caller must assign it first; the mass table
            // is read from mwtable.csv in that folder.
            string mwFile = appPath + "\\mwtable.csv";
            mwcalculation mw = new mwcalculation(mwFile);
            ArrayList arr = new ArrayList();
            arr.AddRange(m_aMWs);
            m_aMWs.Clear();
            int i3 = 0;
            for (; i3 < nCount; i3++)
            {
                string mwStr = arr[i3].ToString();
                // Each pairing's "[dione][amine]" mass text is converted through the table.
                // RunSimulation later reads these values with Double.Parse.
                double dMW = mw.CaculateMW(mwStr);
                if (dMW == mwcalculation.ERROR)
                {
                    // ERROR signals a failed calculation. Returning here leaves m_aMWs shorter
                    // than m_aGroups, so later index-aligned reads can fail.
                    return;
                }
                m_aMWs.Add(dMW);
            }
        }
        /// <summary>
        /// Run Simulation to genereate porphyrins according to:
        /// M1-M2-M3-M4, F1-F2-F3-F4
        /// </summary>
        public bool RunSimulation(bool bNewFiles, double baseMass, string baseFormula)
        {
            // b stays true while the run may continue. The three outer loops test it, and it
            // becomes the return value.
            bool b = true;
            bAborted = false;
            // The link path is the All path with its suffix swapped, e.g. run1.All.dat becomes
            // run1.Links.dat. The link file stores one pair of longs per distinct key: the key and
            // the offset of that key's first index record.
            string linksFile = allResultFile.Replace(".All.dat", ".Links.dat");
            // Link file between IDs and All file for easy summary
            FileStream linkStream = new FileStream(linksFile,
                FileMode.OpenOrCreate, FileAccess.Write, FileShare.ReadWrite);
            BinaryWriter linkwriter = new BinaryWriter(linkStream);

            FileStream fstream = new FileStream(allResultFile,
                 FileMode.OpenOrCreate, FileAccess.Write, FileShare.ReadWrite);
            BinaryWriter writer = new BinaryWriter(fstream);

            // The index file is written and read through one shared stream. Each record is two
            // longs: the offset of a sequence's text in the All file, and the offset of the next
            // index record with the same key, which stays -1 in the last record of a chain.
            FileStream fIndex = new FileStream(indexFile,
                 FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
            BinaryWriter writerIndex = new BinaryWriter(fIndex);
            BinaryReader readerIndex = new BinaryReader(fIndex);

            double TotalFR = 0;
            #region initiate generation of porphyrin list
            try
            {
                // Copies the pairing lists into arrays. m_aMWs must already hold numbers, as
                // GenerateCombination leaves them; bracketed mass text would make Double.Parse
                // throw, and the catch would then return false.
                int iCount = m_aGroups.Count;
                string[] mStr = new string[iCount];
                string[] mStrFlip = new string[iCount];
                int[] id = new int[iCount];
                double[] m = new double[iCount];
                double[] mFractions = new double[iCount];
                int[] iFractions = new int[iCount];
                string[] strCats = new string[iCount];
                int minFraction = 1000;
                int k = 0;
                for (; k < iCount; k++)
                {
                    mStr[k] = (string)m_aGroups[k];
                    mStrFlip[k] = (string)m_aGroupFlips[k];
                    // Math.Abs merges each pairing with its reversed orientation, so both count as
                    // the same ID when sequences are keyed.
                    id[k] = Math.Abs(Int32.Parse(m_aIDofGroups[k].ToString()));
                    m[k] = Double.Parse(m_aMWs[k].ToString());
                    strCats[k] = (string)m_aCats[k];
                    mFractions[k] = Double.Parse(m_aFRs[k].ToString());
                    // Fractions are rounded to the nearest integer only to search for a common
                    // factor, and minFraction tracks the smallest rounded value.
                    iFractions[k] = (int)(mFractions[k] + 0.5);
                    if (minFraction > iFractions[k]) minFraction = iFractions[k];
                }
                #region unnecessary equalization of frequency
                // Finds the largest factor from 2 up to minFraction that divides every rounded
                // fraction, then divides the unrounded fractions by it. E.g. fractions 2, 4 and 6
                // give minFraction 2, factor 2 divides all three, and they become 1, 2 and 3. A
                // minFraction below 2 skips this step.
                int iSmallFactor = 1;
                int iFactor = 2;
                for (; iFactor <= minFraction; iFactor++)
                {
                    bool bSmall = true;
                    k = 0;
                    for (; k < iCount; k++)
                    {
                        int iTmp = iFractions[k];
                        if ((iTmp % iFactor) != 0)
                        {
                            bSmall = false;
                            break;
                        }
                    }
                    if (bSmall) iSmallFactor = iFactor;
                }
                if (iSmallFactor > 1)
                {
                    k = 0;
                    for (; k < iCount; k++)
                    {
                        mFractions[k] /= iSmallFactor;
                    }
                }
                #endregion
                // combinationID holds the four IDs of the current sequence, sorted so that every
                // ordering of the same four IDs yields one key. arrLinks holds, for each distinct
                // key, the index-file offset of its most recent record.
                int[] combinationID = new int[4];
                ArrayList arrLinks = new ArrayList();
                ProgressDlg dlg = new ProgressDlg();
                dlg.SetTitle("Simulation in progress");
                dlg.Show();
                // The progress bar counts every ordered sequence of four, which is iCount to the
                // fourth power, e.g. 10 pairings give 10000 steps.
                int totalcount = iCount * iCount * iCount * iCount;
                dlg.InitializeProgressBar(0, totalcount, 1);
                // currentPos is the All-file offset where the next sequence text starts, and
                // currrentPosIndex is the index-file offset where the next record goes.
                // previousPosIndex is the constant second field of each new record.
                long currentPos = 0, currrentPosIndex = 0, previousPosIndex = -1;
                // Enumerates every ordered sequence of four pairings with repetition. Each
                // sequence yields one text record and one index record.
                for (int i = 0; i < iCount && b; i++)
                {
                    int index1 = id[i];
                    for (int j = 0; j < iCount && b; j++)
                    {
                        int index2 = id[j];
                        for (int k1 = 0; k1 < iCount && b; k1++)
                        {
                            int index3 = id[k1];
                            for (int k2 = 0; k2 < iCount; k2++)
                            {
                                int index4 = id[k2];

                                combinationID[0] = index1;
                                combinationID[1] = index2;
                                combinationID[2] = index3;
                                combinationID[3] = index4;
                                #region sort
                                // Three bubble passes over four items are enough to sort them in
                                // ascending order.
                                int ci = 1;
                                for (; ci < combinationID.Length; ci++)
                                {
                                    int kk = 0;
                                    for (; kk < combinationID.Length - 1; kk++)
                                    {
                                        if (combinationID[kk] > combinationID[kk + 1])
                                        {
                                            int tmp = combinationID[kk];
                                            combinationID[kk] = combinationID[kk + 1];
                                            combinationID[kk + 1] = tmp;
                                        }
                                    }
                                }
                                #endregion
                                // Packs the sorted IDs into one long by repeating index*1000+id.
                                // E.g. 1001, 1001, 1002, 1003 give 1001, then 1002001, then
                                // 1002002002, then 1002002003003.
                                long index = 0;
                                int n = 0;
                                for (; n < combinationID.Length; n++)
                                    index = index * 1000 + combinationID[n];
                                // The sequence mass is the four pairing masses plus baseMass. Its
                                // fraction is the product of the four pairing fractions, e.g.
                                // 1*2*2*3 = 12.
                                double m1 = m[i] + m[j] + m[k1] + m[k2] + baseMass;
                                double mfraction = mFractions[i] * mFractions[j] * mFractions[k1] * mFractions[k2];
                                TotalFR += mfraction;
                                // mStr
                                string addStr1 = "-";
                                string strComb = mStr[i] + addStr1 + mStr[j] + addStr1 + mStr[k1] + addStr1 + mStr[k2];
                                // The flipped name reverses both the sequence order and the
                                // orientation of each pairing, e.g. AB-AC-BC-BB gives BB-CB-CA-BA.
                                string strCombFlip = mStrFlip[k2] + addStr1 + mStrFlip[k1] + addStr1 +
                                    mStrFlip[j] + addStr1 + mStrFlip[i];
                                string cats = strCats[i] + strCats[j] + strCats[k1] + strCats[k2];
                                string mStr1 = string.Format("{0:0.0000}", m1);
                                string fractionStr = string.Format("{0:0.000}", mfraction);
                                string outStr = strComb + "," + cats + "," + mStr1 + "," +
                                     strCombFlip + "," + fractionStr;
                                // BinaryWriter.Write(string) stores a length prefix before the
                                // text, so records are written back to back and any one can be
                                // read from its saved offset.
                                writer.Write(outStr);
                                // Each new index record holds where this text starts in the All
                                // file, plus previousPosIndex, which is overwritten later if
                                // another sequence with the same key follows.
                                writerIndex.Write(currentPos);
                                writerIndex.Write(previousPosIndex);

                                // prevPos is the offset of the index record just written. After
                                // these lines, both positions point past the new text and the new
                                // record.
                                long prevPos = currrentPosIndex;
                                currentPos = writer.BaseStream.Position;
                                currrentPosIndex = writerIndex.BaseStream.Position;
                                // A linear search over every distinct key found so far, so each
                                // lookup costs more as distinct keys accumulate.
                                int idIndex = m_IDofPorphyrins.IndexOf(index);
                                if (idIndex >= 0)// old porphyrin
                                {
                                    string str = m_COUNTofPorphyrins[idIndex].ToString();
                                    int iCountOfPorph = Int32.Parse(str) + 1;

                                    // RemoveAt followed by Insert replaces the count at the same
                                    // position, which keeps the porphyrin lists aligned.
                                    m_COUNTofPorphyrins.RemoveAt(idIndex);
                                    m_COUNTofPorphyrins.Insert(idIndex, iCountOfPorph);

                                    // Chains records that share a key. The record arrLinks pointed
                                    // at is read, then rewritten with its All offset unchanged and
                                    // its second field set to the new record's offset, and
                                    // arrLinks moves to the new record. Following second fields
                                    // from the first record therefore visits every instance in
                                    // order.
                                    str = arrLinks[idIndex].ToString();
                                    long prevLinkFileOff = Int64.Parse(str);

                                    arrLinks.RemoveAt(idIndex);
                                    arrLinks.Insert(idIndex, prevPos);

                                    readerIndex.BaseStream.Position = prevLinkFileOff;
                                    long indexInAllFile = readerIndex.ReadInt64();
                                    long indexOfPrevLastInstance = readerIndex.ReadInt64();

                                    // Both positions return to the end of the index file so the
                                    // next record is appended rather than written over the patched
                                    // one.
                                    readerIndex.BaseStream.Position = currrentPosIndex;
                                    writerIndex.BaseStream.Position = prevLinkFileOff;
                                    writerIndex.Write(indexInAllFile);
                                    writerIndex.Write(prevPos);
                                    writerIndex.BaseStream.Position = currrentPosIndex;
                                }
                                else
                                {
                                    // A new key records its first index record in arrLinks and in
                                    // the link file, which is the entry point for walking that
                                    // key's chain. The porphyrin lists keep the name, mass and
                                    // fraction of this first sequence.
                                    arrLinks.Add(prevPos);

                                    linkwriter.Write(index);
                                    linkwriter.Write(prevPos);

                                    m_IDofPorphyrins.Add(index);
                                    m_COUNTofPorphyrins.Add(1);
                                    m_ISOMERSofPorphyrins.Add(strComb);
                                    m_MASSofPorphyrins.Add(mStr1);
                                    m_FRACTIONSofPorphyrins.Add(mfraction);
                                }
                                // DoEvents lets the dialog process user input during the loop, and
                                // the abort flag is checked after every sequence.
                                Application.DoEvents();
                                if (!dlg.bAborted) dlg.UpdateProgressBar();
                                else
                                {
                                    bAborted = true;
                                    b = false;
                                    // The break leaves the k2 loop and the outer loops stop on b;
                                    // the finally closes the files, which are then deleted.
                                    break; // break in for(k2)
                                }
                            }
                        }
                    }
                }
                dlg.Close();
            }
            catch
            {
                // Any exception, such as a parse failure, ends the run and makes it return false.
                b = false;
            }
            finally
            {
                // Runs even after an exception or an abort, so each file still gets its trailing
                // data: EOFSTRING in the All file and a pair of -999 longs in the index and link
                // files.
                writer.Write("EOFSTRING");
                writer.Close();
                writerIndex.Write((long)-999);
                writerIndex.Write((long)-999);
                writerIndex.Close();
                readerIndex.Close();
                linkwriter.Write((long)-999);
                linkwriter.Write((long)-999);
                linkwriter.Close();
            }

            // An aborted run deletes all three binary files. A run ended by an exception leaves
            // them in place.
            if (bAborted)
            {
                File.Delete(allResultFile);
                File.Delete(indexFile);
                File.Delete(linksFile);
            }
            if (!b) return b;
            #endregion

            #region genereation of summary file
            // The summary CSV is created with a header when bNewFiles is set and appended to
            // otherwise. When iSubUnit is 1, the first header column is renamed.
            FileInfo f = new FileInfo(summaryFile);
            StreamWriter sw;
            if (bNewFiles)
            {
                sw = f.CreateText();
                string strHead = "Pyrrole collocate sets,Condensed formulas of substituents," +
                    "Frequency,Yield(%),Molecular formaula,Mass";
                if (iSubUnit == 1)
                    strHead = strHead.Replace("Pyrrole collocate sets",
                        "Meso substituents");
                sw.Write(strHead);
                sw.Write(sw.NewLine);
            }
            else
                sw = f.AppendText();

            try
            {
                // The first pass sums count*fraction over all distinct keys to get the denominator
                // of each percentage, e.g. counts 12 and 4 with fractions 1 and 2 give 20.
                int iCount1 = m_COUNTofPorphyrins.Count;
                double totalYield = 0;
                int ii = 0;
                for (; ii < iCount1; ii++)
                {
                    string mCountStr = m_COUNTofPorphyrins[ii].ToString();
                    string mFraStr = m_FRACTIONSofPorphyrins[ii].ToString();
                    int mCount = Int32.Parse(mCountStr);
                    double mFra = Double.Parse(mFraStr);
                    double mY = mCount * mFra;
                    totalYield += mY;
                }
                string mwFile = appPath + "\\mwtable.csv";
                mwcalculation mw = new mwcalculation(mwFile);
                ii = 0;
                for (; ii < iCount1; ii++)
                {
                    // The stored name is the first sequence seen for this key, rewritten with
                    // brackets, e.g. AB-AC-BC-BB becomes [AB][AC][BC][BB].
                    string pStr = m_ISOMERSofPorphyrins[ii].ToString();
                    string[] subStr = pStr.Split('-');
                    int totalNum = subStr.Count();
                    pStr = "";
                    int n1 = 0;
                    for (; n1 < totalNum; n1++)
                    {
                        pStr += "[" + subStr[n1] + "]";
                    }
                    string formula = mwcalculation.GetFormula(pStr, 201);
                    string mCountStr = m_COUNTofPorphyrins[ii].ToString();
                    string idStr = m_IDofPorphyrins[ii].ToString();
                    // The substituent formula is expanded through GetFuncFormula and appended to
                    // baseFormula before simplification.
                    string fullF = baseFormula + GetFuncFormula(formula);
                    string mStr = m_MASSofPorphyrins[ii].ToString();
                    string simplified = mw.GetSimplifiedFormula(fullF);
                    string mFraStr = m_FRACTIONSofPorphyrins[ii].ToString();
                    int mCount = Int32.Parse(mCountStr);
                    // The weighted yield is count times fraction. E.g. count 12, fraction 1 and
                    // totalYield 20 give a yield of 60 percent, and the Frequency column shows 12
                    // after rounding.
                    double myield = mCount * Double.Parse(mFraStr);
                    // This is the percent of the total weighted yield.
                    double yield = 100 * myield / totalYield;
                    mCountStr = string.Format("{0:0}", myield);
                    string yieldS = string.Format("{0:0.0000}", yield);
                    // Columns, in order: bracketed name, formula, weighted frequency, percent
                    // yield, simplified molecular formula, and mass text from the first instance.
                    string mOut = pStr + "," + formula + "," + mCountStr + "," +
                        yieldS + "," + simplified + "," + mStr;
                    sw.Write(mOut);
                    sw.Write(sw.NewLine);
                }
            }
            finally
            {
                // The writer is closed even when a row throws; the exception still propagates to
                // the caller.
                sw.Close();
            }
            return b;
            #endregion
        }

        /// <summary>
        /// Delegates to mwcalculation.IsNum. GetFuncFormula calls it on single characters.
        /// </summary>
        private bool IsNum(string s)
        {
            return mwcalculation.IsNum(s);
        }
        /// <summary>
        /// Covert sequence of nCoco code to molecular formula
        /// </summary>
        /// <param name="syblSeq"></param>
        /// <returns></returns>
        private string GetFuncFormula(string syblSeq)
        {
            // Scans one character at a time. Characters that IsNum accepts are copied as they are;
            // every other character is looked up in m_aSymbols and replaced by the aligned
            // m_aFomulas text, e.g. with A mapped to [CH3] and B to [C2H5], A2B becomes
            // [CH3]2[C2H5]. Symbols must therefore be single characters that are present in
            // m_aSymbols.
            int strL = syblSeq.Length;
            string funcFormula = "";
            for (int i = 0; i < strL; i++)
            {
                string form = syblSeq.Substring(i, 1);
                if (IsNum(form))
                {
                    funcFormula += form;
                    continue;
                }
                int index = m_aSymbols.IndexOf(form);
                string formula = m_aFomulas[index].ToString();
                funcFormula += formula;
            }
            return funcFormula;
        }


    }
}
