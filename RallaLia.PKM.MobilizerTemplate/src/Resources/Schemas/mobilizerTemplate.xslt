<?xml version="1.0" encoding="utf-8"?>
<!-- Upgrades a version 1.0 template to the current layout, which keeps every 1.0 element: a copy. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:template match="@*|node()">
    <xsl:copy>
      <xsl:apply-templates select="@*|node()" />
    </xsl:copy>
  </xsl:template>
</xsl:stylesheet>
