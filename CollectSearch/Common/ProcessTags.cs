/*
 * Joins a project's or record's tag names into one comma-separated string, and applies a tag list
 * or comma-separated string back to that item using the context from DataRepository. Each Set
 * method reuses a tag already on the item (matched ignoring case) or one in the Tags table (exact
 * name), and only then creates a new Tag. The two Set methods differ in two points: SetProjectTag
 * loads and prunes existing tags only when addOnly is false, and it lowercases names to compare
 * them where SetRecordTag uses an ordinal case-insensitive rule.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using DataLayer;
using CollectSearch.GUI.Common;
using System.Windows;

namespace CollectSearch.Common
{
    class ProcessTags
    {
        /// <summary>
        /// The first tag's name is taken as is, even if empty, while later empty or null names are
        /// skipped; a null first name leaves the string null, so the next tag starts it. Example:
        /// names "a", "", "b" give "a, b"; names "", "b" give ", b"; no tags give an empty string.
        /// </summary>
        public static string GetTagString(Project project)
        {
            string tagstring = null;
            foreach (Tag tag in project.Tags)
            {
                if (tagstring == null)
                {
                    tagstring = tag.TagName;
                }
                else if (!string.IsNullOrEmpty(tag.TagName))
                {
                    tagstring = tagstring + ", " + tag.TagName;
                }
            }

            // If it is still null
            if (tagstring == null)
            {
                tagstring = string.Empty;
            }

            return tagstring;
        }

        /// <summary>
        /// Same joining rule as the project overload, applied to the record's tags.
        /// </summary>
        public static string GetTagString(Record record)
        {
            string tagstring = null;
            foreach (Tag tag in record.Tags)
            {
                if (tagstring == null)
                {
                    tagstring = tag.TagName;
                }
                else if (!string.IsNullOrEmpty(tag.TagName))
                {
                    tagstring = tagstring + ", " + tag.TagName;
                }
            }

            // If it is still null
            if (tagstring == null)
            {
                tagstring = string.Empty;
            }

            return tagstring;
        }

        /// <summary>
        /// A non-null tags list wins and projectTagString is then ignored; otherwise the string is
        /// split on commas and trimmed. Returns false for a null project or when the inputs give
        /// nothing to do, and true after the changes are applied.
        /// </summary>
        public static bool SetProjectTag(List<string> tags, string projectTagString, Project newProject, bool addOnly)
        {
            if (newProject == null)
            {
                return false;
            }
            if (string.IsNullOrEmpty(projectTagString))
            {
                // With an empty string, a non-null empty list always returns false, while a null
                // list returns false only in add-only mode; a null list with addOnly false falls
                // through to the branch that removes every tag.
                if ((tags == null && addOnly) || (tags != null && tags.Count == 0))
                {
                    return false;
                }
            }

            IxderaLocalDatabaseEntities db = DataRepository.GetDatabasesContext();
            if (!addOnly)
            {
                // Tags are loaded only when pruning follows; in add-only mode the lookups below
                // see just the tags already in memory on the project.
                if (newProject.EntityState == System.Data.EntityState.Added)
                {
                    // save first otherwise the load would fail
                    db.SaveChanges();
                }
                if (!newProject.Tags.IsLoaded)
                {
                    newProject.Tags.Load();
                }
            }
            string[] names = null;
            ArrayList result = null;
            List<string> tagList = new List<string>();
            if (tags != null)
            {
                // The caller's list is used directly, not copied; it is only read below.
                tagList = tags;
            }
            else
            {
                if (!string.IsNullOrEmpty(projectTagString))
                {
                    // Example: " a, b ,,c" splits and trims to "a", "b", "c"; empty pieces are
                    // dropped.
                    names = projectTagString.Split(',');
                    result = new ArrayList(names);                    
                    foreach (var item in result)
                    {
                        string s = (item as string).Trim();
                        if (!string.IsNullOrEmpty(s))
                        {
                            tagList.Add(s);
                        }
                    }
                }
                else
                {
                    // if the tag string is empty or null remove all tags
                    List<Tag> toRemove = newProject.Tags.ToList();
                    foreach (Tag rtag in toRemove)
                    {
                        newProject.Tags.Remove(rtag);                        
                        newProject.LastModifyTime = System.DateTime.UtcNow;
                    }
                    // This branch returns without calling SaveChanges, unlike the main path, so
                    // the removals stay pending in the context.
                    return true;
                }
            }

            {
                // New tags get consecutive IDs from here: if the next ID is 10 and "x" and "y" are
                // both unknown, they become 10 and 11. A name listed twice creates one tag,
                // because the second copy finds the first on the project through the
                // case-insensitive lookup.
                int currTagId = DataRepository.GetTableNextID(DataRepository.DbTableName.Tag);

                // Create those do not exist yet
                foreach (string tag in tagList)
                {
                    // The project's own tags are searched ignoring case first; only when none
                    // matches is the Tags table searched by exact name.
                    Tag tempTag = newProject.Tags.FirstOrDefault(x => string.Equals(x.TagName, tag, StringComparison.OrdinalIgnoreCase)) ?? db.Tags.FirstOrDefault(x => x.TagName == tag);
                    if (tempTag == null)
                    {
                        tempTag = Tag.CreateTag(currTagId, tag);
                        ++currTagId;
                    }
                    // Add new tag
                    if (!newProject.Tags.Any(x => x.TagID == tempTag.TagID))
                    {
                        // The TagID check keeps a tag found on the project from being added a
                        // second time, and LastModifyTime changes only when a tag is actually
                        // added.
                        newProject.Tags.Add(tempTag);
                        newProject.LastModifyTime = System.DateTime.UtcNow;
                    }
                }
                if (!addOnly)
                {
                    // Names are lowercased with the current culture, so "Foo" in the list keeps a
                    // tag named "FOO"; any tag whose name matches none of them is removed.
                    List<string> tagListLower = new List<string>();
                    foreach (string tag in tagList)
                    {
                        tagListLower.Add(tag.ToLower());
                    }
                    // Remove those not in the list
                    List<Tag> toRemove = newProject.Tags.ToList();
                    foreach (Tag rtag in toRemove)
                    {
                        if (!tagListLower.Contains(rtag.TagName.ToLower()))
                        {
                            newProject.Tags.Remove(rtag);                            
                            newProject.LastModifyTime = System.DateTime.UtcNow;
                        }
                    }
                }

                // Leave it to dependent modules to trigger DB change

                db.SaveChanges();
                return true;
            }
        }

        /// <summary>
        /// Works as SetProjectTag, except that the record's tags are always loaded, with a newly
        /// added record saved first, whatever addOnly is.
        /// </summary>
        public static bool SetRecordTag(List<string> tags, string recordTagString, Record newRecord, bool addOnly)
        {
            if (newRecord == null)
            {
                return false;
            }
            if (string.IsNullOrEmpty(recordTagString))
            {
                if ((tags == null && addOnly) || (tags != null && tags.Count == 0))
                {
                    return false;
                }
            }

            IxderaLocalDatabaseEntities db = DataRepository.GetDatabasesContext();
            if (newRecord.EntityState == System.Data.EntityState.Added)
            {
                // save first otherwise the load would fail
                db.SaveChanges();
            }
            if (!newRecord.Tags.IsLoaded)
            {
                newRecord.Tags.Load();
            }
            string[] names = null;
            ArrayList result = null;
            List<string> tagList = new List<string>();
            if (tags != null)
            {
                tagList = tags;
            }
            else
            {
                if (!string.IsNullOrEmpty(recordTagString))
                {
                    names = recordTagString.Split(',');
                    result = new ArrayList(names);                    
                    foreach (var item in result)
                    {
                        string s = (item as string).Trim();
                        if (!string.IsNullOrEmpty(s))
                        {
                            tagList.Add(s);
                        }
                    }
                }
                else
                {
                    // if the tag string is empty or null remove all tags
                    List<Tag> toRemove = newRecord.Tags.ToList();
                    foreach (Tag rtag in toRemove)
                    {
                        newRecord.Tags.Remove(rtag);
                        newRecord.LastModifyTime = System.DateTime.UtcNow;
                    }
                    return true;
                }
            }

            {
                int currTagId = DataRepository.GetTableNextID(DataRepository.DbTableName.Tag);

                // Create those do not exist yet
                foreach (string tag in tagList)
                {
                    Tag tempTag = newRecord.Tags.FirstOrDefault(x => string.Equals(x.TagName, tag, StringComparison.OrdinalIgnoreCase)) ?? db.Tags.FirstOrDefault(x => x.TagName == tag);
                    if (tempTag == null)
                    {
                        tempTag = Tag.CreateTag(currTagId, tag);
                        ++currTagId;
                    }

                    // Add new tag
                    if (!newRecord.Tags.Any(x => x.TagID == tempTag.TagID))
                    {
                        newRecord.Tags.Add(tempTag);
                        newRecord.LastModifyTime = System.DateTime.UtcNow;
                    }
                }
                if (!addOnly)
                {
                    // Remove those not in the list
                    List<Tag> toRemove = newRecord.Tags.ToList();
                    foreach (Tag rtag in toRemove)
                    {
                        // Case is ignored by ordinal comparison here, where the project version
                        // lowercases with the current culture; the two can differ for characters
                        // whose case mapping depends on culture.
                        if (!tagList.Any(t => string.Equals(t, rtag.TagName, StringComparison.OrdinalIgnoreCase)))
                        {
                            newRecord.Tags.Remove(rtag);
                            newRecord.LastModifyTime = System.DateTime.UtcNow;
                        }
                    }
                }

                // Leave it to dependent modules to trigger DB change

                db.SaveChanges();
                return true;
            }
        }

    }
}
