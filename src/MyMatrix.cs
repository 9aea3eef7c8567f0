namespace CombiPorphyrin
{
    /// <summary>
    /// Dense matrix of n rows by m columns, indexed [row, col].
    /// </summary>
    public class MyMatrix
    {
        public int n;
        public int m;
        private double[,] data;

        public MyMatrix(int n, int m)
        {
            this.n = n;
            this.m = m;
            data = new double[n, m];
        }

        public double this[int row, int col]
        {
            get { return data[row, col]; }
            set { data[row, col] = value; }
        }

        public static double GetColMax(MyMatrix mat, int col)
        {
            double max = mat[0, col];
            for (int i = 1; i < mat.n; i++)
                if (mat[i, col] > max) max = mat[i, col];
            return max;
        }

        public static double GetColMin(MyMatrix mat, int col)
        {
            double min = mat[0, col];
            for (int i = 1; i < mat.n; i++)
                if (mat[i, col] < min) min = mat[i, col];
            return min;
        }

        /// <summary>
        /// An n x 1 copy of one column.
        /// </summary>
        public static MyMatrix GetColData(MyMatrix mat, int col)
        {
            MyMatrix colMat = new MyMatrix(mat.n, 1);
            for (int i = 0; i < mat.n; i++)
                colMat[i, 0] = mat[i, col];
            return colMat;
        }

        /// <summary>
        /// Rescales the column so that the value max becomes scale.
        /// </summary>
        public static void NormalizeColData(ref MyMatrix mat, int col, double max, double scale)
        {
            for (int i = 0; i < mat.n; i++)
                mat[i, col] = mat[i, col] * scale / max;
        }
    }
}
