namespace Poly2Tri {
    /**
     * 三角形化模块
     *
     */
    public enum TriangulationMode {
        /**
         * Unconstrained triangulation
         *
         * 无约束三角形化
         */
        Unconstrained,

        /**
         * Constrained triangulation
         *
         * 约束三角化
         */
        Constrained,

        /**
         * Polygon/Region Triangulation
         *
         * 覆盖三角化
         */
        Polygon
    }
}
