/*
 * Holds the text criteria of a roll list filter and decides whether a roll ticket matches them.
 * Each text setter lowercases its value and raises a change notification only when the lowercased
 * value differs. HasMatch lowercases the roll fields and checks whether they contain the stored
 * criteria. CombineMode picks whether the roll and order criteria must both hold or either one
 * suffices.
 */
using System;
using System.Windows;
using System.Xml.Serialization;
using TubeContracts.Enums;
using TubeContracts.Pattern;
using TubeSystem;
using TubeSystem.Objects.Orders;
using System.Linq;

namespace JalbeNix.QLink.UI
    {
    public class RollListFilter : TubeContracts.Pattern.NotifyPropertyChanged
        {
        #region Members

        private string m_RollID = string.Empty;
        private string m_ArticleID = string.Empty;
        private string m_OrderID = string.Empty;
        private ConditionCombineMode m_CombineMode;

        #endregion

        #region Properties

        public string OrderID
            {
            get { return m_OrderID; }
            set
                {
                // Lowercasing comes before the comparison, so setting "AB" over a stored "ab"
                // raises no notification; a null value throws here.
                value = value.ToLower();
                if(value != m_OrderID)
                    {
                    m_OrderID = value;
                    NotifyPropertyChange("OrderID");
                    }
                }
            }
        public string ArticleID
            {
            get { return m_ArticleID; }
            set
                {
                value = value.ToLower();
                if(value != m_ArticleID)
                    {
                    m_ArticleID = value;
                    NotifyPropertyChange("ArticleID");
                    }
                }
            }
        public string RollID
            {
            get { return m_RollID; }
            set
                {
                value = value.ToLower();
                if(value != m_RollID)
                    {
                    m_RollID = value;
                    NotifyPropertyChange("RollID");
                    }
                }
            }
        public ConditionCombineMode CombineMode
            {
            get { return m_CombineMode; }
            set
                {
                if(value != m_CombineMode)
                    {
                    m_CombineMode = value;
                    NotifyPropertyChange("CombineMode");
                    }
                }
            }

        #endregion

        #region Methods

        internal bool HasMatch(IRollTicket roll)
            {
            // Only RollID and OrderID are tested; ArticleID counts only in IsEmpty.
            switch(m_CombineMode)
                {
                case ConditionCombineMode.And:
                    {
                    // In And mode an empty criterion passes, so with both criteria empty every
                    // roll matches.
                    return (string.IsNullOrEmpty(m_RollID) || ContainsRollID(roll)) && (string.IsNullOrEmpty(m_OrderID) || ContainsOrder(roll));
                    }
                case ConditionCombineMode.Or:
                    {
                    // In Or mode an empty criterion never matches, so with both criteria empty no
                    // roll matches.
                    return (ContainsRollID(roll)) || (ContainsOrder(roll));
                    }
                default:
                    return false;
                }
            }

        private bool ContainsOrder(IRollTicket roll)
            {
            // Matches when the criterion occurs in the order ID or the order description;
            // criterion "12" finds order "A-120" after lowercasing.
            return !string.IsNullOrEmpty(m_OrderID) && (roll.OrderID.ToLower().Contains(m_OrderID) || roll.OrderDescription.ToLower().Contains(m_OrderID));
            }

        private bool ContainsRollID(IRollTicket roll)
            {
            return !string.IsNullOrEmpty(m_RollID) && (roll.RollID.ToLower().Contains(m_RollID) || roll.RollDescription.ToLower().Contains(m_RollID));
            }

        internal void Reset()
            {
            // The chained assignment runs right to left, so ArticleID is cleared first;
            // CombineMode is left as it was.
            RollID = OrderID = ArticleID = string.Empty;
            }

        internal bool IsEmpty()
            {
            return string.IsNullOrEmpty(m_RollID) && string.IsNullOrEmpty(m_OrderID) && string.IsNullOrEmpty(m_ArticleID);
            }

        #endregion
        }
    }
