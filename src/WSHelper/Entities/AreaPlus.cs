/*
 * Plain data holder for one area record: an id, a name, the id of a parent record, an integer type
 * and three match-rule strings. Each property only reads or writes its backing field, with no
 * checks.
 */
using System;

namespace WSHelper.Entities {
    /// <summary>
    /// 扩展地区Entity
    /// </summary>
    public class AreaPlus {
        private long id;
        /// <summary>ID</summary>
        public long Id {
            get { return id; }
            set { id = value; }
        }

        private string name;
        /// <summary>名称</summary>
        public string Name {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Holds the Id of another AreaPlus record. Like Id and Type, it is 0 if never set.
        /// </summary>
        private long parentId;
        /// <summary>上级ID</summary>
        public long ParentId {
            get { return parentId; }
            set { parentId = value; }
        }

        private int type;
        /// <summary>类型</summary>
        public int Type {
            get { return type; }
            set { type = value; }
        }

        /// <summary>
        /// The three match strings are null until set and are stored exactly as given.
        /// </summary>
        private string match1;
        /// <summary>地区规则1</summary>
        public string Match1 {
            get { return match1; }
            set { match1 = value; }
        }

        private string match2;
        /// <summary>地区规则2</summary>
        public string Match2 {
            get { return match2; }
            set { match2 = value; }
        }

        private string match3;
        /// <summary>地区规则3</summary>
        public string Match3 {
            get { return match3; }
            set { match3 = value; }
        }
    }
}
