/*
 * Turns CSV text into a two-dimensional string grid indexed [column, row], splitting lines on any
 * newline form and cells with SplitCsvLine.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public class CSVReader {

    //读取CSV文件，以二维数组的形式返回其中内容
	public CSVReader() {
	}

    public static string[,] SplitCsvGrid( string csvText )
    {
        //"\r\n"、"\r" 和 "\n" 都是换行符， csvLines 记录了所有的行
        string[] csvLines = Regex.Split( csvText, "\r\n|\r|\n" );
        int colSize = 0;
        //记录地图的列数
        for (int i = 0; i < csvLines.Length; i++) {
            string[] cells = SplitCsvLine( csvLines[i] );
            colSize = Mathf.Max( colSize, cells.Length );
        }

        // The grid has one more row than there are lines; that row, and any cell past a line's own
        // cell count, stays null.
        string[,] gridText = new string[colSize, csvLines.Length + 1];
        for ( int i = 0; i < csvLines.Length ; i++ ) {
            //以","拆分单元格
            string[] cells = SplitCsvLine( csvLines[i]  );
            //单元格依次存进二维数组
            for (int j = 0; j < cells.Length; j++)
            {
                gridText[j, i] = cells[j];
                //替换掉英文格式的 "" 改为 "。CSV文件中文会变成英文格式，原格式的"" 会现实成英文格式下的。
                gridText[j, i] = gridText[j, i].Replace("\"\"", "\"");
            }     
        }
        return gridText;
    }

    //拆分单元格，遇 "," 和 空格 则进行拆分
    public static string[] SplitCsvLine( string line )
    {
        // The limit of 2 yields at most two cells, e.g. "a,b,c" gives "a" and "b,c".
        return line.Split( new[] { ',' ,' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
    }
}
