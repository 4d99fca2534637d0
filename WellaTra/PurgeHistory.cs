/*
 * Records one purge run: whether it succeeded, a note, when it ran, and how many records and files
 * it removed.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace WellaTra
{
    [Serializable]
    public class PurgeHistory
    {
        public PurgeHistory()
        { 
            // The note starts empty rather than null because the property is non-nullable.
            PurgeNote = "";
        }
        public int Id { get; set; }

        public bool PurgeSuccess { get; set; }

        /// <summary>
        /// Validation allows lengths from 0 to 1000, so an empty note passes.
        /// </summary>
        [StringLength(1000, MinimumLength = 0, ErrorMessage = "Field cannot be longer then 255 characters")]
        public string PurgeNote { get; set; }

        public DateTime LastPurge { get; set; }
        public int RecordsPurged { get; set; }

        public int FilesPurged { get; set; }

    }
}
