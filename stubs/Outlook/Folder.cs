// Stands in for Outlook's object model: folders, their items and contacts, in memory.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    public class Folder
    {
        private Folders folders = new Folders();
        internal List<object> contents = new List<object>();

        internal Folder(string name)
        {
            Name = name;
            Description = "";
        }

        public string Name { get; private set; }

        public string Description { get; set; }

        public Folders Folders
        {
            get { return folders; }
        }

        /// <summary>
        /// A new view of the folder's items each time, as in Outlook, so that sorting one view
        /// leaves the folder as it is.
        /// </summary>
        public Items Items
        {
            get { return new Items(contents); }
        }
    }

    public class Folders : IEnumerable
    {
        private List<Folder> folders = new List<Folder>();

        public int Count
        {
            get { return folders.Count; }
        }

        /// <summary>
        /// The subfolder of that name; throws, as Outlook does, when there is none.
        /// </summary>
        public Folder this[string name]
        {
            get
            {
                foreach (Folder folder in folders)
                {
                    if (folder.Name == name)
                        return folder;
                }
                throw new COMException("The folder " + name + " could not be found.");
            }
        }

        public Folder Add(string Name, OlDefaultFolders Type)
        {
            if (folders.Any(folder => folder.Name == Name))
                throw new COMException("A folder named " + Name + " already exists.");
            Folder added = new Folder(Name);
            folders.Add(added);
            return added;
        }

        public IEnumerator GetEnumerator()
        {
            return folders.GetEnumerator();
        }
    }

    public class Items : IEnumerable
    {
        private List<object> items;

        internal Items(List<object> contents)
        {
            items = new List<object>(contents);
        }

        public int Count
        {
            get { return items.Count; }
        }

        /// <summary>
        /// 1-based, as in Outlook.
        /// </summary>
        public object this[int index]
        {
            get { return items[index - 1]; }
        }

        /// <summary>
        /// Orders the items by the field named in brackets, such as "[JobTitle]".
        /// </summary>
        public void Sort(string Property, bool Descending)
        {
            string field = Property.Trim('[', ']');
            Func<object, string> key = item =>
                Convert.ToString(item.GetType().GetProperty(field).GetValue(item, null)) ?? "";
            items = (Descending ? items.OrderByDescending(key, StringComparer.CurrentCulture)
                : items.OrderBy(key, StringComparer.CurrentCulture)).ToList();
        }

        public IEnumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }
    }

    public class ContactItem
    {
        private NameSpace session;
        private Folder parent;

        internal ContactItem(NameSpace session)
        {
            this.session = session;
        }

        public string FullName { get; set; }

        public string Email1Address { get; set; }

        public string JobTitle { get; set; }

        /// <summary>
        /// A new contact is saved into the default Contacts folder.
        /// </summary>
        public void Save()
        {
            if (parent == null)
                Move(session.GetDefaultFolder(OlDefaultFolders.olFolderContacts));
        }

        public object Move(Folder DestFldr)
        {
            Delete();
            DestFldr.contents.Add(this);
            parent = DestFldr;
            return this;
        }

        public void Delete()
        {
            if (parent != null)
                parent.contents.Remove(this);
            parent = null;
        }
    }
}
