/*
 * Base for mapped entities; records which properties have been set, so ObjectOperator writes and
 * binds only those.
 */
using System;
using System.Collections;

namespace DataEntity.ORM
{
	/// <summary>
	/// 所有POJO的基本类
	/// </summary>
	public abstract class BaseObject
	{
		private ArrayList _dirtyPropNames = new ArrayList();
		
		/// <summary>
		/// 用于存放已修改的属性名
		/// </summary>
		public ArrayList DirtyPropNames 
		{
			set 
			{
				_dirtyPropNames=value;
			}
			get 
			{
				return _dirtyPropNames;
			}
		}

        /// <summary>
        /// 修改成员变量
        /// </summary>
        protected void AddDirty(String propName)
        {
            // Names are trimmed. Null, empty and already recorded names are ignored, so each name
            // appears once, in the order first added.
            if (propName != null)
                propName = propName.Trim();
            if (propName != null && propName != string.Empty && !_dirtyPropNames.Contains(propName))
                _dirtyPropNames.Add(propName);
        }

        private void ResetDirty()
        {
            _dirtyPropNames.Clear();
        }
	}
}
