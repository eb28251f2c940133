<?xml version="1.0" encoding="utf-8"?>
<!-- An old hierarchy document becomes a parts document: the document element is renamed into the
     parts namespace and everything under it is copied. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform" xmlns:parts="urn:rallalia:pkm:parts">
  <xsl:template match="/*">
    <parts:Parts>
      <xsl:apply-templates select="@*|node()" />
    </parts:Parts>
  </xsl:template>
  <xsl:template match="@*|node()">
    <xsl:copy>
      <xsl:apply-templates select="@*|node()" />
    </xsl:copy>
  </xsl:template>
</xsl:stylesheet>
