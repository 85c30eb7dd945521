/*
 * Turns a flat container array into a parent-to-children map and a root list, then collects all
 * descendants of one container from that map. FilterSubContainersTree reads the dictionary that
 * CreateContainersTree hands out.
 */
using System.Collections.Generic;
using System.Linq;

namespace MelmeLin.Common.AccountSystem
{
    public static class AccountSystemHelpers
    {
        /// <summary>
        /// Создает дерево контейнеров на основе родительского отношения
        /// </summary>
        /// <param name="containers"></param>
        /// <param name="tree"></param>
        /// <returns></returns>
        public static Container[] CreateContainersTree(Container[] containers, out Dictionary<string, List<Container>> tree)
        {
            //Корневые элементы
            List<Container> roots = new List<Container>();
            //Дерево контейнеров
            tree = containers.ToDictionary(x => x.ExternalId, x => new List<Container>());

            // Child lists keep the input order, since containers are appended as they are met.
            foreach (Container container in containers)
            {
                List<Container> children;
                // A container whose ParentObjectId matches no ExternalId in the input becomes a
                // root; e.g. A with an absent parent and B under A give roots [A] and tree[A] =
                // [B].
                if (tree.TryGetValue(container.ParentObjectId, out children))
                {
                    children.Add(container);
                }
                else
                {
                    roots.Add(container);
                }
            }

            return roots.ToArray();
        }

        /// <summary>
        /// Фильтрует подконтейнеры
        /// </summary>
        /// <param name="tree"></param>
        /// <param name="subRootId"></param>
        /// <param name="result"></param>
        public static void FilterSubContainersTree(Dictionary<string, List<Container>> tree, string subRootId, HashSet<Container> result)
        {
            List<Container> containers;
            if (tree.TryGetValue(subRootId, out containers))
            {
                foreach (Container container in containers)
                {
                    result.Add(container);

                    // Depth-first; the sub-root itself is not added, only its descendants.
                    FilterSubContainersTree(tree, container.ExternalId, result);
                }
            }
        }
    }
}
