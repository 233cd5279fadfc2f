/*
 * Named lock target: mutex locks on this instance through LockUtils, and getFullNickname appends
 * the hash code to the nickname so same-named instances can be told apart.
 */
using System;
using System.Runtime.CompilerServices;

namespace jalrofen.system
{
	class Lockable
	{
		private readonly string nickname;
		
		public Lockable(string nickname)
		{
			Conditions.assert.notEmpty(nickname, code: "lck-lck-constr");
			this.nickname = nickname;
		}

		public string getFullNickname()
		{
			if (nickname != null)
			{
				return nickname + "-" + GetHashCode();	
			} else {
				return GetHashCode().ToString();
			}
		}
		
		public void mutex(Action a)
		{
			LockUtils.mutex(this, a);
		}

		public T mutex<T>(Func<T> a)
		{
			return LockUtils.mutex(this, a);
		}
	}
}
