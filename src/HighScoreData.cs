/*
 * Keeps a top-ten high-score table in an XML file named HighScores.xml under the title location,
 * serialized as an array of name and score pairs. OpenScores reads the table and returns an empty
 * array when the file does not exist yet. Save reads the current table, adds the new entry, sorts
 * by score from highest to lowest, cuts it to ten and rewrites the file. Because of that ordering,
 * GetHighScore can return the first entry's score, or 0 when the table is empty.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Microsoft.Xna.Framework.Storage;
using System.IO;

namespace MitaNex.SpaceShooter {
    [Serializable]
    public class HighScoreData {

        private string _name;
        private int _score;

        /// <summary>
        /// The path is rebuilt on every access from StorageContainer.TitleLocation.
        /// </summary>
        private static string FileName {
            get {
                string location = StorageContainer.TitleLocation;
                string fullpath = Path.Combine(location, "HighScores.xml");
                return fullpath;
            }
        }
        public string Name {
            get { return _name; }
            set { _name = value; }
        }
        public int Score {
            get { return _score; }
            set { _score = value; }
        }

        public static HighScoreData[] OpenScores() {
            HighScoreData[] scores = null;

            if(File.Exists(FileName) == false) {
                scores = new HighScoreData[0];
                return scores;
            }
            XmlSerializer deserializer = new XmlSerializer(typeof(HighScoreData[]));
            using(FileStream stream = new FileStream(FileName, FileMode.Open)) {
                scores = deserializer.Deserialize(stream) as HighScoreData[];
            }

            return scores;
        }

        public static void Save(string name, int score) {
            List<HighScoreData> scores = new List<HighScoreData>();
            scores.AddRange(OpenScores());

            HighScoreData data = new HighScoreData();
            data.Name = name;
            data.Score = score;
            scores.Add(data);

            // Comparing data2 to data1 reverses the usual order, so the highest score comes first;
            // 300 and 500 sort as 500, 300. List.Sort is not stable, so tied scores may swap
            // places.
            scores.Sort(delegate(HighScoreData data1, HighScoreData data2) {
                return data2.Score.CompareTo(data1.Score);
            });

            // Removing index 10 repeatedly keeps indices 0 to 9; with 11 entries, the single
            // lowest score is dropped.
            while(scores.Count > 10) {
                scores.RemoveAt(10);
            }

            XmlSerializer serializer = new XmlSerializer(typeof(HighScoreData[]));
            // FileMode.Create truncates any existing file, so the whole table is rewritten.
            FileStream stream = new FileStream(FileName, FileMode.Create);
            serializer.Serialize(stream, scores.ToArray());
            stream.Close();
        }

        internal static int GetHighScore() {
            HighScoreData[] scores = OpenScores();
            if(scores.Length == 0) {
                return 0;
            }
            return scores[0].Score;
        }
    }
}
